/*
 * Simulates interstitial and rewarded ads in the scene. Showing an ad instantiates a prefab and
 * wires up its buttons, which are found by object name. The public RewardState and
 * InterstitalState properties let other components poll the ad lifecycle. Update forces both
 * states back to Loaded every frame, so transient states last at most one frame. The
 * callback-style handlers update status texts and states and schedule reloads with an exponential
 * back-off through Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AppLovinMAX : MonoBehaviour
{
    private const string MaxSdkKey = "YOUR_MAX_SDK_KEY";

    private const string InterstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    private const string RewardedAdUnitId = "YOUR_REWARDED_AD_UNIT_ID";
    private const string BannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
    private const string MRecAdUnitId = "ENTER_MREC_AD_UNIT_ID_HERE";

    public Button showInterstitialButton;
    public Button showRewardedButton;
    public Button showBannerButton;
    public Button mediationDebuggerButton;

    public Text interstitialStatusText;
    public Text rewardedStatusText;

    public GameObject interstitialPrefab;
    public GameObject rewardPrefab;

    #region Max state
    [Header("Max state")]
    [SerializeField] private RewardState rewardState;
    /// <summary>
    /// Other components read this property to learn whether a reward was granted. They can also
    /// reset it, because Update never overwrites Granted.
    /// </summary>
    public RewardState RewardState { get => rewardState; set => rewardState = value; }
    [SerializeField] private InterstitalState interstitalState;
    public InterstitalState InterstitalState { get => interstitalState; set => interstitalState = value; }
    [SerializeField] GameManager gameManager;

    #endregion

    private bool isBannerShowing;
    private bool isMRecShowing;

    [SerializeField] private bool showBunner;
    private bool bannerInit;

    void Start()
    {

    }
    #region TEMP
    void Update()
    {
        // Every state except Granted is replaced with Loaded every frame, so Error, Displayed or
        // Dismissed never survive to the next Update. The interstitial state is forced to Loaded
        // in the same way, which cuts Showing short after one frame.
        if (rewardState != RewardState.Granted)
        {
            rewardState = RewardState.Loaded;
        }
        if (InterstitalState != InterstitalState.Loaded)
        {
            InterstitalState = InterstitalState.Loaded;
        }
    }

    /// <summary>
    /// This coroutine is started from the rewarded close button. One second after close it
    /// overwrites Granted with Loaded, so whoever consumes the reward must check RewardState within
    /// that second.
    /// </summary>
    IEnumerator AndroidSubLoadAd()
    {
        yield return new WaitForSeconds(1);
        rewardState = RewardState.Loaded;
    }
    #endregion

    private void InitializeInterstitialAds()
    {
        LoadInterstitial();
    }

    private void LoadInterstitial()
    {
        // interstitialStatusText must be assigned in the inspector, or this line throws and the
        // state change below never happens.
        interstitialStatusText.text = "Loading...";
        InterstitalState = InterstitalState.Loading;
    }

    public void ShowInterstitial()
    {
        GameObject stubInterstitial = Instantiate(interstitialPrefab, Vector3.zero, Quaternion.identity);
        // GameObject.Find searches the whole scene by name. The instantiated prefab must contain
        // an object with exactly this name, and a same-named object elsewhere could be found
        // instead.
        Text title = GameObject.Find("MaxInterstitialTitle").GetComponent<Text>();
        Button closeBtn = GameObject.Find("MaxInterstitialCloseButton").GetComponent<Button>();

        // Closing only destroys the stub. It does not reload or change the state, because Update
        // returns the state to Loaded anyway.
        closeBtn.onClick.AddListener(() => {
            Destroy(stubInterstitial);
        });

        InterstitalState = InterstitalState.Showing;
    }

    private void OnInterstitialLoadedEvent(string adUnitId)
    {
        interstitialStatusText.text = "Loaded";
        InterstitalState = InterstitalState.Loaded;
        // A successful load resets the counter, so the next failure waits 2 seconds again.
        interstitialRetryAttempt = 0;
    }


    int interstitialRetryAttempt;
    private void OnInterstitialFailedEvent(string adUnitId, int errorCode)
    {
        interstitialStatusText.text = "Failed load: " + errorCode + "\nRetrying in 3s...";
        InterstitalState = InterstitalState.Error;
        // Interstitial ad failed to load 
        // AppLovin recommends that you retry with exponentially higher delays, up to a maximum delay (in this case 64 seconds).
        interstitialRetryAttempt++;
        // The delay is 2 raised to the attempt count, capped at exponent 6. Attempt 1 waits 2 s,
        // attempt 3 waits 8 s, and attempt 6 and beyond wait 64 s.
        double retryDelay = Math.Pow(2, Math.Min(6, interstitialRetryAttempt));

        // Invoke looks the method up by its string name, so renaming LoadInterstitial would
        // silently stop the retry.
        Invoke("LoadInterstitial", (float) retryDelay);
    }

    private void InterstitialFailedToDisplayEvent(string adUnitId, int errorCode)
    {
        // LoadInterstitial sets Loading first, and the next line then overwrites it. The state
        // this handler leaves behind is Error.
        LoadInterstitial();
        InterstitalState = InterstitalState.Error;
    }

    private void OnInterstitialDismissedEvent(string adUnitId)
    {
        // Interstitial ad is hidden. Pre-load the next ad.
        InterstitalState = InterstitalState.Dismissed;
        LoadInterstitial();
    }

    private void InitializeRewardedAds()
    {
        LoadRewardedAd();
    }

    private void LoadRewardedAd()
    {
        rewardedStatusText.text = "Loading...";
    }

    public void ShowRewardedAd()
    {
        GameObject stubRewardedAd = Instantiate(rewardPrefab, Vector3.zero, Quaternion.identity);
        // grantedReward is captured by both button handlers below, so its value is private to this
        // one ad instance.
        bool grantedReward = false;

        Text title = GameObject.Find("MaxRewardTitle").GetComponent<Text>();
        Text rewardStatus = GameObject.Find("MaxRewardStatus").GetComponent<Text>();
        Button rewardClose = GameObject.Find("MaxRewardedCloseButton").GetComponent<Button>();
        Button rewardBtn = GameObject.Find("MaxRewardButton").GetComponent<Button>();
        // The reward is recorded only when the ad closes, and only if the reward button was
        // pressed first. Closing without pressing leaves the state unchanged.
        rewardClose.onClick.AddListener(() => {
            if (grantedReward)
            {
                rewardState = RewardState.Granted;
            }
            StartCoroutine(AndroidSubLoadAd());
            Destroy(stubRewardedAd);
        });
        rewardBtn.onClick.AddListener(() => {
            // Pressing the button only marks the reward. The state changes when the close handler
            // runs.
            grantedReward = true;
            rewardStatus.text = "Reward granted. Will send reward callback on ad close.";
        });
    }

    private void OnRewardedAdLoadedEvent(string adUnitId)
    {
        rewardedStatusText.text = "Loaded";
        rewardedRetryAttempt = 0;
        rewardState = RewardState.Loaded;
    }

    int rewardedRetryAttempt;
    private void OnRewardedAdFailedEvent(string adUnitId, int errorCode)
    {
        rewardedStatusText.text = "Failed load: " + errorCode + "\nRetrying in 3s...";
        rewardState = RewardState.Error;
        // Rewarded ad failed to load 
        // AppLovin recommends that you retry with exponentially higher delays, up to a maximum delay (in this case 64 seconds).
        rewardedRetryAttempt++;
        double retryDelay = Math.Pow(2, Math.Min(6, rewardedRetryAttempt));

        // This uses the same back-off as the interstitial path: the delay is 2 to the power of the
        // attempt count, capped at 64 seconds. It depends on the method name string
        // "LoadRewardedAd".
        Invoke("LoadRewardedAd", (float) retryDelay);
    }

    private void OnRewardedAdFailedToDisplayEvent(string adUnitId, int errorCode)
    {
        rewardState = RewardState.Error;

        // Rewarded ad failed to display. AppLovin recommends that you load the next ad.
        LoadRewardedAd();
        // The assignments run in order, so the Error state set above is replaced. The handler
        // always ends with NotLoaded.
        rewardState = RewardState.NotLoaded;
    }

    private void OnRewardedAdDisplayedEvent(string adUnitId)
    {
        rewardState = RewardState.Displayed;
    }

    private void OnRewardedAdClickedEvent(string adUnitId)
    {
    }

    private void OnRewardedAdDismissedEvent(string adUnitId)
    {
        // Dismissed must not overwrite Granted, otherwise a reward earned in this ad would be lost
        // before the consumer reads it.
        if (rewardState != RewardState.Granted)
        {
            rewardState = RewardState.Dismissed;
        }
        LoadRewardedAd();
    }

    private void InitializeBannerAds()
    {
        bannerInit = true;
        // MainValues must sit on the same GameObject as gameManager. Banners are requested only
        // from MainLevel 2 upward; at level 0 or 1 only bannerInit is set.
        if (gameManager.gameObject.GetComponent<MainValues>().MainLevel >= 2)
            ShowBanner();
    }

    private void ToggleBannerVisibility()
    {
        // Only the local flag flips; no banner is shown or hidden here.
        isBannerShowing = !isBannerShowing;
    }

    public void HideBanner()
    {
        // Delegates to the static AnalyticsAndAdsTelbetor.HideBanner, which calls
        // SDK.Instance.Banner.
        AnalyticsAndAdsTelbetor.HideBanner();
    }

    public void ShowBanner()
    {
    }
}
