/*
 * Offers a rewarded video for a full key refill. The button is visible only when the player has
 * exactly two keys, and clickable only when a video is ready. ShowAd blocks touch, switches the UI
 * to the FreeKeys state and raises the static freeKeysOpenChestBox flag. On success, callback sets
 * keys to three and opens the chest box; on any result it returns the UI to the lobby and clears
 * the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeKeysButton : MonoBehaviour {
    private MainValues mainValues;
    /// <summary>
    /// Shared flag that is true from ShowAd until callback runs.
    /// </summary>
    public static bool freeKeysOpenChestBox = false;

    // Use this for initialization
    private void Start () {
        mainValues =  GameObject.Find("GameManager").GetComponent<MainValues>();
        GetComponent<Button>().interactable = true;
        // Interactable is reset first so a disable left by ShowAd does not persist; any key count
        // other than two then hides the button.
        if (mainValues.Keys != 2)
        {
            gameObject.SetActive(false);
        }
        if (!AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
        {
            GetComponent<Button>().interactable = false;
        }

        GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", "FreeKey");
    }

    /// <summary>
    /// Repeats the Start checks every time the object is enabled, including the re-enable at the
    /// end of callback.
    /// </summary>
    private void OnEnable()
    {
        mainValues =  GameObject.Find("GameManager").GetComponent<MainValues>();
        GetComponent<Button>().interactable = true;
        if (mainValues.Keys != 2)
        {
            gameObject.SetActive(false);
        }
        if (!AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
        {
            GetComponent<Button>().interactable = false;
        }

        
    }
    
    public void callback(bool isSuccess, int value)
    {
        var gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        if (isSuccess)
        {

            mainValues.Keys = 3;
            AnalyticsAndAdsTelbetor.SendEvent("Video_last_key");
            gameManager.GetComponent<UIManager>().OpenChestBoxC();
           
        }
        
        mainValues.GetComponent<UIManager>().LoadingIcon(transform, false);
        // Deactivating and then reactivating runs OnEnable again: after a success Keys is three,
        // so the button hides itself; after a failure it reappears under the same checks.
        gameObject.SetActive(false);
        gameManager.GetComponent<UIManager>().CloseChestBox(false);
        gameManager.GetComponent<UIManager>().ShowUIfor(GameState.Lobby);
        freeKeysOpenChestBox = false;
        gameObject.SetActive(true);
    }
    public void ShowAd()
    {
        var gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Touch input is blocked and the UI switched before the video is requested.
        gameManager.GetComponent<TouchControls>().SetBlockTouchControls(true);
        gameManager.GetComponent<UIManager>().ShowUIfor(GameState.FreeKeys);
        freeKeysOpenChestBox = true;
        GetComponent<Button>().interactable = false;
        
        mainValues.GetComponent<UIManager>().LoadingIcon(transform, true);
        AReward.ADData data = default(AReward.ADData);
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback = callback;
        SDK.Instance.Video(data);
       
    }
}
