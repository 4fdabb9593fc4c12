/*
 * Runs a developer panel that pauses the game, blocks touch input while it is open, and offers
 * level jumps, data resets, shop unlocks and flag toggles. The visible entry button is shown only
 * when GameManager reports the dev menu state as on. Without it, the hidden button must be tapped
 * exactly ten times within ten seconds of the first tap, and then DevMenuClick runs CheckOpenMax
 * to open the panel. DevMenuClick, NewMenu and NewMenuClose set Time.timeScale and the
 * TouchControls block flag together, so gameplay freezes and taps stop firing at the same moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevMenu : MonoBehaviour
{
    private GameManager gameManager;

    [SerializeField] private GameObject devMenuButton;
    [SerializeField] private GameObject devMenu;
    [SerializeField] private Text goToLevel;
    [SerializeField] private GameObject bg;
    [SerializeField] private GameObject maxMenu;

    [SerializeField] private GameObject hiddenButton;
    [SerializeField] private Toggle errorTogle;

    /// <summary>
    /// Seconds, counted from the first hidden tap, in which the tap series must reach numberToHit.
    /// </summary>
    private float timeToEnter = 10f;
    private float lastHitTime;
    private int numberToHit = 10;
    private int hitNumber;
    /// <summary>
    /// Set once the hidden tap series succeeds, so later hidden taps open the panel straight away.
    /// </summary>
    private bool wasOpen;
    /// <summary>
    /// Static, so other code can read the toggle state without a DevMenu reference.
    /// </summary>
    public static bool errorPopUp;

    private void Start()
    {
        // Needs a scene object named exactly "GameManager" that carries a GameManager component.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        if (gameManager.GetDevMenuState)
        {
            devMenuButton.SetActive(true);
        }
        else
        {
            devMenuButton.SetActive(false);
        }
    }

    private void Update()
    {
    }

    public void DevMenuClick()
    {
        if (!devMenu.activeSelf)
        {
            // A timeScale of 0 freezes time-scaled gameplay while the panel is open.
            Time.timeScale = 0f;
            bg.SetActive(true);
            devMenu.SetActive(true);
            GameObject.Find("GameManager").GetComponent<TouchControls>().SetBlockTouchControls(true);
        }
        else
        {
            Time.timeScale = 1f;
            bg.SetActive(false);
            devMenu.SetActive(false);
            GameObject.Find("GameManager").GetComponent<TouchControls>().SetBlockTouchControls(false);
        }
        // Runs on every click, so a finished hidden tap series opens the panel here, and any
        // unfinished series is reset.
        CheckOpenMax();
    }

    public void OpenCloseMaxMenu()
    {
        if (!maxMenu.activeSelf)
        {
            // The max menu keeps time running, while touch stays blocked so taps on it do not
            // fire.
            Time.timeScale = 1f;
            maxMenu.SetActive(true);
            gameManager.GetComponent<TouchControls>().SetBlockTouchControls(true);
            if (gameManager.GetDevMenuState)
            {
                devMenuButton.SetActive(false);
                devMenu.SetActive(false);
            }
        }
        else
        {
            gameManager.GetComponent<TouchControls>().SetBlockTouchControls(false);
            maxMenu.SetActive(false);
            if (gameManager.GetDevMenuState)
            {
                // Closing returns to the paused dev panel only when the dev menu state is on.
                Time.timeScale = 0f;
                devMenu.SetActive(true);
                devMenuButton.SetActive(true);
            }
        }
    }

    public void GoToLevel()
    {
        Time.timeScale = 1f;
        bg.SetActive(false);
        devMenu.SetActive(false);

        // The typed number is 1-based. For example "5" gives index 4, and "0" or negative input is
        // clamped to 0; int.Parse throws on non-numeric text after the menu has already been
        // hidden.
        int level = int.Parse(goToLevel.text) - 1;
        if (level < 0)
        {
            level = 0;
        }
        GameObject.Find("Level manager").GetComponent<LevelManager>().AddLevels(level);
        gameManager.DevsGotoLevel();
    }

    public void ResetGame()
    {
        Time.timeScale = 1f;
        bg.SetActive(false);
        devMenu.SetActive(false);
        gameManager.DevsResetGameDate();
    }

    public void HiddenButtonClick()
    {
        // After the series has succeeded once, every hidden tap opens the panel and clears the
        // counters.
        if(wasOpen == true)
        {
            NewMenu();
            lastHitTime = 0;
            hitNumber = 0;
            return;
        }

        // A zero time means no series is running, so this tap starts one at count 1.
        if(lastHitTime == 0f)
        {
            hitNumber = 0;
            lastHitTime = Time.time;
            hitNumber += 1;
            return;
        }

        if (lastHitTime + timeToEnter >= Time.time)
        {
            hitNumber += 1;
        }
        else
        {
            // A tap after the window has passed does not count; it clears the state so the next
            // tap starts a fresh series.
            hitNumber = 0;
            lastHitTime = 0;
        }
        
    }

    public void CheckOpenMax()
    {
        // The count must equal numberToHit exactly; for example, an eleventh tap inside the window
        // makes 11 and fails the match.
        if (lastHitTime + timeToEnter >= Time.time && hitNumber == numberToHit)
        {
            wasOpen = true;
            NewMenu();
            lastHitTime = 0;
            hitNumber = 0;
        }
        else
        {
            lastHitTime = 0;
            hitNumber = 0;
        }
    }

    public void NewMenu()
    {
        Time.timeScale = 0f;
        bg.SetActive(true);
        devMenu.SetActive(true);
        GameObject.Find("GameManager").GetComponent<TouchControls>().SetBlockTouchControls(true);
    }

    public void NewMenuClose()
    {
        Time.timeScale = 1f;
        bg.SetActive(false);
        devMenu.SetActive(false);
        GameObject.Find("GameManager").GetComponent<TouchControls>().SetBlockTouchControls(false);
    }

    public void MaxMedi()
    {
    }

    public void OpenAll()
    {
        // The Classic count drives all four lists in this loop.
        for(int i = 0; i < MainValues.mainValues.ClassicGunsList.Count; i++)
        {
            MainValues.mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemOpen = true;
            MainValues.mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemOpen = true;

            MainValues.mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemOpen = true;
            MainValues.mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemOpen = true;
        }

        for(int i = 0; i < MainValues.mainValues.LegendaryGunsList.Count; i++)
        {
            MainValues.mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemOpen = true;
            MainValues.mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemOpen = true;
        }

    }

    public void ShowErrorPopUp(Toggle toggle)
    {
        if (toggle.isOn)
        {
            errorPopUp = true;
        }
        else
        {
            errorPopUp = false;
        }
    }

    public void ResetFreeNoADs()
    {
        // Clears the free no-ads counter, the claimed prizes and the free no-ads flag.
        MainValues.mainValues.CountFreeNoADs = 0;
        MainValues.mainValues.ClaimPrize.Clear();
        MainValues.mainValues.IsFreeNoADs = false;
    }
}
