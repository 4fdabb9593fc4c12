/*
 * Draws the collected keys as on/off sprites in the keyPos slots, using the MainValues found on
 * gameManagerObject. Start caches that component, so UpdateKeys and AddNewKey rely on Start having
 * run. UpdateKeys rebuilds every slot from Keys, while AddNewKey changes sprites only, never Keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyBar : MonoBehaviour
{
    [SerializeField] private GameObject gameManagerObject;
    [SerializeField] private List<GameObject> keyPos = new List<GameObject>();
    [SerializeField] private List<GameObject> keyGlow = new List<GameObject>();
    [SerializeField] private Sprite keyOn;
    [SerializeField] private Sprite keyOff;
    
    //main vlues
    private MainValues mainValues;

    void Start()
    {
        mainValues = gameManagerObject.GetComponent<MainValues>();
        UpdateKeys();
    }

    //update key funcs
    public void UpdateKeys()
    {
        //key count
        int count = mainValues.Keys;
        // Lights the first Keys slots: Keys 2 with three slots gives on, on, off, and any keys
        // beyond the slot count are ignored.
        int litKeys = 0;
        for(int i = 0; i < keyPos.Count; i++)
        {
            if (litKeys < count)
            {
                keyPos[i].GetComponent<UnityEngine.UI.Image>().sprite = keyOn;
                litKeys++;
            }
            else
                keyPos[i].GetComponent<UnityEngine.UI.Image>().sprite = keyOff;
        }
    }

    //take new key
    public void AddNewKey()
    {
        //check for all keys
        if (mainValues.Keys == 3 && keyPos[2].GetComponent<UnityEngine.UI.Image>().sprite == keyOn)
        {
            return;
        }
        //update all
        for(int i = 0; i < keyPos.Count; i++)
        {
            // The first off slot is lit and its glow is turned off and on again, so it re-enables
            // even when it was already active; keyGlow must match keyPos index by index.
            if (keyPos[i].GetComponent<UnityEngine.UI.Image>().sprite == keyOff)
            {
                keyPos[i].GetComponent<UnityEngine.UI.Image>().sprite = keyOn;
                keyGlow[i].gameObject.SetActive(false);
                keyGlow[i].gameObject.SetActive(true);
                return;
            }
        }
    }
}
