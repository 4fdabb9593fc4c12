/*
 * Options popup: OpenCloseOptions toggles it, and Update closes it 5 seconds after the last
 * opening. The sound and vibration setters swap the on/off icons and store the choice in the
 * MainValues cached in Start. The restore button is hidden at start, and OpenGdpr opens a fixed
 * privacy-policy page.
 */
using UnityEngine;

public class OptionsUI : MonoBehaviour
{
    [SerializeField] private GameObject gameManager;
    [SerializeField] private GameObject options;
    [SerializeField] private GameObject gengduo;

    [SerializeField] private GameObject soundOn;
    [SerializeField] private GameObject soundOff;

    [SerializeField] private GameObject vibroOn;
    [SerializeField] private GameObject vibroOff;

    [SerializeField] private GameObject restoreIAP;

    [SerializeField] private GameObject gdprButton;

    private float openTime = 5f;
    private float lastOpen;

    private bool isOpen;

    private MainValues mainValues;

    void Start()
    {
        mainValues = gameManager.GetComponent<MainValues>();

        //hide restore button
        restoreIAP.SetActive(false);
    }

    void Update()
    {
        //check options on screen
        if (lastOpen + openTime <= Time.time)
        {
            //close
            CloseOptions();
        }
    }

    //method for open and close options window
    public void OpenCloseOptions()
    {
        //open
        if (!isOpen)
        {
            lastOpen = Time.time;
            options.SetActive(true);
            isOpen = true;
        }
        //close
        else
        {
            options.SetActive(false);
            isOpen = false;
        }
    }

    //close options window
    private void CloseOptions()
    {
        options.SetActive(false);
        isOpen = false;
    }

    //methoed for off sound
    public void SetSoundState(bool state)
    {
        // Both icons are hidden first, so exactly one of them ends up visible.
        soundOff.SetActive(false);
        soundOn.SetActive(false);
        //sound on
        if (state)
        {
            soundOn.SetActive(true);
            mainValues.IsSoundOn = true;
        }
        //sound off
        else
        {
            soundOff.SetActive(true);
            mainValues.IsSoundOn = false;
        }
    }
    //methoed for off vibro
    public void SetVibroState(bool state)
    {
        //vibro on
        if (state)
        {
            // Same result as the sound setter, with each icon set directly.
            vibroOn.SetActive(true);
            vibroOff.SetActive(false);
            mainValues.IsVibroOn = true;
        }
        //vibro off
        else
        {
            vibroOn.SetActive(false);
            vibroOff.SetActive(true);
            mainValues.IsVibroOn = false;
        }
    }

    //method to open gdprs
    public void OpenGdpr()
    {
         //url to gdpr
        Application.OpenURL("https://games.example/privacy-policy-cn");
    }
}
