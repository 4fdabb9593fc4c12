/*
 * Holds the game's shared progress, economy, ad and settings values on one scene component and
 * exposes it as a static instance once Start has run. Most members are plain property wrappers
 * over fields, several of them editable in the Inspector through SerializeField, and other scripts
 * read and write them directly. Start also launches a coroutine that loops once a second. Each
 * pass formats the daily countdown into DailyTimeLeft, rolls the daily quests over and saves when
 * the period ends, and raises AdsStateChanged when rewarded-video availability flips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class MainValues : MonoBehaviour
{
    /// <summary>
    /// Static handle to the live instance. It stays null until Start assigns it, so scripts that
    /// read it in their own Awake or Start may see null.
    /// </summary>
    public static MainValues mainValues;
    /// <summary>
    /// Raised from the ShowLeftTime loop with the new rewarded-video availability, and only when it
    /// differs from the last value sent.
    /// </summary>
    public static Action<bool> AdsStateChanged;

    [SerializeField]
    private int mainLevel;
    public int MainLevel
    {
        get { return mainLevel; }
        set { mainLevel = value; }
    }

    [SerializeField]
    private int standardLevelNumber;
    public int StandardLevelNumber
    {
        get { return standardLevelNumber; }
        set { standardLevelNumber = value; }
    }

    [SerializeField]
    private int bossLevelNumber;
    public int BossLevelNumber
    {
        get { return bossLevelNumber; }
        set { bossLevelNumber = value; }
    }
    [SerializeField]
    private int numberOfLoops;
    public int NumberOfLoops
    {
        get { return numberOfLoops; }
        set { numberOfLoops = value; }
    }

    [SerializeField]
    private int stageLevel;
    public int StageLevel
    {
        get { return stageLevel; }
        set { stageLevel = value; }
    }

    [SerializeField]
    private int coins;
    public int Coins
    {
        get { return coins; }
        set { coins = value; }
    }

    [SerializeField]
    private int stableCoinsForLevel = 10;
    [SerializeField]
    private int coinsForLevel = 10;
    public int CoinsForLevel
    {
        get { return coinsForLevel; }
        set { coinsForLevel = value; }
    }

    private int coinsIncrement = 5;
    public int CoinsIncrement
    {
        get { return coinsIncrement; }
    }

    private int fillBoxNumber;
    public int FillBoxNumber
    {
        get { return fillBoxNumber; }
        set { fillBoxNumber = value; }
    }
    [SerializeField]
    private int fillBoxFilled;
    public int FillBoxFilled
    {
        get { return fillBoxFilled; }
        set { fillBoxFilled = value; }
    }
    [SerializeField]
    private List<int> levelsToFillBox = new List<int>();
    /// <summary>
    /// There is no setter, but the getter returns the live list, so callers can still add, remove
    /// or reorder its entries.
    /// </summary>
    public List<int> LevelsToFillBox
    {
        get { return levelsToFillBox; }
    }

    [SerializeField]
    private int lastFillPercent;
    public int LastFillPercent
    {
        get { return lastFillPercent; }
        set { lastFillPercent = value; }
    }

    [SerializeField]
    private int keys;
    public int Keys
    {
        get { return keys; }
        set { keys = value; }
    }

    private int deathOnOneLevel;
    public int DeathOnOneLevel
    {
        get { return deathOnOneLevel;  }
        set {  deathOnOneLevel = value; }
    }

    private int lastGunPrice;
    public int LastGunPrice
    {
        get { return lastGunPrice; }
        set { lastGunPrice = value; }
    }
    private int lastBulletPrice;
    public int LastBulletPrice
    {
        get { return lastBulletPrice; }
        set { lastBulletPrice = value; }
    }

    /// <summary>
    /// The queue properties hand out and replace the stored queue reference itself, so assigning a
    /// new queue drops the old one rather than copying its items.
    /// </summary>
    private Queue<int> epicGunsQueue = new Queue<int>();
    public Queue<int> EpicGunsQueue
    {
        get { return epicGunsQueue; }
        set { epicGunsQueue = value; }
    }
    private Queue<int> epicBulletsQueue = new Queue<int>();
    public Queue<int> EpicBulletsQueue
    {
        get { return epicBulletsQueue; }
        set { epicBulletsQueue = value; }
    }
    [SerializeField]
    private Queue<int> legendaryGunsQueue = new Queue<int>();
    public Queue<int> LegendaryGunsQueue
    {
        get { return legendaryGunsQueue; }
        set { legendaryGunsQueue = value; }
    }
    private Queue<int> legendaryBulletsQueue = new Queue<int>();
    public Queue<int> LegendaryBulletsQueue
    {
        get { return legendaryBulletsQueue; }
        set { legendaryBulletsQueue = value; }
    }


    private List<GameObject> classicGunsList = new List<GameObject>();
    public List<GameObject> ClassicGunsList
    {
        get { return classicGunsList; }
        set { classicGunsList = value; }
    }
    private List<GameObject> epicGunsList = new List<GameObject>();
    public List<GameObject> EpicGunsList
    {
        get { return epicGunsList; }
        set { epicGunsList = value; }
    }
 
    private List<GameObject> classicBulletsList = new List<GameObject>();
    public List<GameObject> ClassicBulletsList
    {
        get { return classicBulletsList; }
        set { classicBulletsList = value; }
    }
    private List<GameObject> epicBulletsList = new List<GameObject>();
    public List<GameObject> EpicBulletsList
    {
        get { return epicBulletsList; }
        set { epicBulletsList = value; }
    }
    [SerializeField]
    private List<GameObject> legendaryGunsList = new List<GameObject>();
    public List<GameObject> LegendaryGunsList
    {
        get { return legendaryGunsList; }
        set { legendaryGunsList = value; }
    }
    [SerializeField]
    private List<GameObject> legendaryBulletsList = new List<GameObject>();
    public List<GameObject> LegendaryBulletsList
    {
        get { return legendaryBulletsList; }
        set { legendaryBulletsList = value; }
    }
    private bool firstChestBox = true;
    public bool FirstChestBox
    {
        get { return firstChestBox; }
        set { firstChestBox = value; }
    }

    private int levelsWithoutAds = 3;
    /// <summary>
    /// Reachable both as this public field and through LastAdTime. Its start of -30 is the negation
    /// of adDelta, so at time 0 the gap 0 - (-30) = 30 already equals AdDelta.
    /// </summary>
    public float lastAdTime = -30f;
    private float adDelta = 30f;
    private int levelToStartShowAd = 1;
    public float LastAdTime
    {
        get { return lastAdTime; }
        set { lastAdTime = value; }
    }
    public float AdDelta
    {
        get { return adDelta; }
    }
    public int LevelToStartShowAd
    {
        get { return levelToStartShowAd; }
    }

    private int getKeyOnLevel;
    public int GetKeyOnLevel
    {
        get { return getKeyOnLevel; }
        set { getKeyOnLevel = value; }
    }

    private bool isSoundOn;
    private bool isVibroOn;
    public bool IsSoundOn
    {
        get { return isSoundOn; }
        set { isSoundOn = value; }
    }
    public bool IsVibroOn
    {
        get { return isVibroOn; }
        set { isVibroOn = value; }
    }

    [SerializeField]
    private bool noAds;
    public bool NoAds
    {
        get { return noAds; }
        set { noAds = value; }
    }
    /// <summary>
    /// Empty only until Start, because StartCoroutine runs the loop body up to its first yield at
    /// once and fills in the first countdown.
    /// </summary>
    private string dailyTimeLeft = "";
    public string DailyTimeLeft
    {
        get { return dailyTimeLeft; }
        set { dailyTimeLeft = value; }
    }
    public int LevelsWithoutAds
    {
        get { return levelsWithoutAds; }
    }
    [SerializeField]
    private int currentLevelsWithoutAds;
    public int CurrentLevelsWithoutAds
    {
        get { return currentLevelsWithoutAds; }
        set { currentLevelsWithoutAds = value; }
    }
    private int levelToShowUpgradesButtons = 1;
    public int LevelToShowUpgradesButtons
    {
        get { return levelToShowUpgradesButtons; }
    }
    private int levelToShowDaily = 8;
    public int LevelToShowDaily
    {
        get { return levelToShowDaily; }
    }
    public static LocalNavMeshBuilder MeshBuilder;
    private int moneyPercent = 100;
    private int powerPercent = 100;

    public int MoneyPercent
    {
        get { return moneyPercent; }
        set { moneyPercent = value; }
    }
    public int PowerPercent
    {
        get { return powerPercent; }
        set { powerPercent = value; }
    }
    private int moneyUpgradePrice = 25;
    private int powerUpgradePrice = 10;

    public int StableCoinsForLevel
    {
        get { return stableCoinsForLevel; }
        set { stableCoinsForLevel = value; }
    }

    public int MoneyUpgradePrice
    {
        get { return moneyUpgradePrice; }
        set { moneyUpgradePrice = value; }
    }
    public int PowerUpgradePrice
    {
        get { return powerUpgradePrice; }
        set { powerUpgradePrice = value; }
    }

    private int percentIncrement = 10;
    public int PercentIncrement
    {
        get { return percentIncrement; }
    }
    private int moneyIncrement = 110;
    public int MoneyIncrement
    {
        get { return moneyIncrement; }
    }
    [SerializeField]
    private int notEnoughMoneyCount;
    public int NotEnoughMoneyCount
    {
        get { return notEnoughMoneyCount; }
        set { notEnoughMoneyCount = value; }
    }
    private int moneyUpgradeLevel;
    public int MoneyUpgradeLevel
    {
        get { return moneyUpgradeLevel; }
        set { moneyUpgradeLevel = value; }
    }
    private int powerUpgradelevel;
    public int PowerUpgradelevel
    {
        get { return powerUpgradelevel; }
        set { powerUpgradelevel = value; }
    }
    [SerializeField]
    private int whenToShowRateUs = 6;
    public int WhenToShowRateUs
    {
        get { return whenToShowRateUs; }
        set { whenToShowRateUs = value; }
    }
    private bool wasShowmRateUs;
    public bool WasShownRateUs
    {
        get { return wasShowmRateUs; }
        set { wasShowmRateUs = value; }
    }

    private int worldId;
    public int WorldId
    {
        get { return worldId; }
        set { worldId = value; }
    }
    [SerializeField]
    private int countFreeNoADs;
    public int CountFreeNoADs
    {
        get { return countFreeNoADs; }
        set { countFreeNoADs = value; }
    }
    private bool isFreeNoADs;
    public bool IsFreeNoADs
    {
        get { return isFreeNoADs; }
        set { isFreeNoADs = value; }
    }
    private int needToWatchAds = 90;
    public int NeedToWatchAds
    {
        get { return needToWatchAds; }
    }
    [SerializeField]
    private List<bool> claimPrize = new List<bool>();
    public List<bool> ClaimPrize
    {
        get { return claimPrize; }
        set { claimPrize = value; }
    }
    [SerializeField]
    private List<int> stage = new List<int>();
    /// <summary>
    /// As with LevelsToFillBox, the getter returns the live list, so its contents stay changeable.
    /// </summary>
    public List<int> Stage
    {
        get { return stage; }
    }
    [SerializeField]
    private List<float> claimPrizeSize = new List<float>();
    public List<float> ClaimPrizeSize
    {
        get { return claimPrizeSize; }
        set { claimPrizeSize = value; }
    }
    /// <summary>
    /// The coroutine runs on this component, so it stops if this GameObject is deactivated or
    /// destroyed.
    /// </summary>
    void Start()
    {
        mainValues = this.GetComponent<MainValues>();
        StartCoroutine(ShowLeftTime());
    }
    IEnumerator ShowLeftTime()
    {
        // Starts false, so the first AdsStateChanged call happens only once availability first
        // reads true. A false reading at startup is never announced.
        bool isAdAvailable = false;
        

        while (true)
        {
            // Local time. By default the countdown runs to the end of the current day: at 22:07:45
            // it gives 23-22=1, 59-7=52 and 59-45=14, shown later as 01:52:14.
            DateTime now = DateTime.Now;
            string hours = (23 - now.Hour).ToString();
            string minutes = (59 - now.Minute).ToString();
            string seconds = (59 - now.Second).ToString();

            // A DateTime left at its default has Year 1, so this test means a quest deadline has
            // been set, and the countdown is then measured to that deadline instead.
            if (Daily.firstQuestLowTime.Year != 1)
            {
                // TimeSpan.Hours is only the hours component, so a deadline more than a day away
                // shows only the part past whole days. Once the deadline is past, the parts turn
                // negative.
                TimeSpan time = Daily.firstQuestLowTime - now;
                hours = time.Hours.ToString();
                minutes = time.Minutes.ToString();
                seconds = time.Seconds.ToString();
            }

            // Pads single characters to two digits. A negative part such as "-5" is already two
            // characters and stays as it is.
            if (hours.Length == 1)
            {
                hours = "0" + hours;
            }
            if (minutes.Length == 1)
            {
                minutes = "0" + minutes;
            }
            if (seconds.Length == 1)
            {
                seconds = "0" + seconds;
            }
            DailyTimeLeft = hours + ":" + minutes + ":" + seconds;

            // Rolls over when the calendar day differs from the stored day number, the deadline
            // has passed and quests were initialized. The save comes after InitNewQuests so that
            // the fresh quests are what gets written.
            if (now.Date.Day != Daily.todayNumber && Daily.firstQuestLowTime < now && Daily.questInit == true)
            {
                Daily.InitNewQuests();
                Daily.showDailyWindowInLobby = true;
                // LoadSave is looked up on this same GameObject, so it must sit next to
                // MainValues.
                gameObject.GetComponent<LoadSave>().SaveGame();
                Daily.TryToUpdateDailyWindow();
            }
            else if (hours.Contains("-"))
            {
                // Reached only in the deadline branch, because 23 minus the hour is never
                // negative. The hour part turns negative once the deadline is at least an hour
                // past. Less than an hour past leaves Hours at 0, so only minutes and seconds
                // carry a minus and no rollover happens here.
                Daily.InitNewQuests();
                Daily.showDailyWindowInLobby = true;
                gameObject.GetComponent<LoadSave>().SaveGame();
                Daily.TryToUpdateDailyWindow();
            }

            // Polling is skipped while nobody is subscribed, so isAdAvailable keeps its old value.
            // A change in the meantime is announced on the first tick after a subscriber appears.
            if (AdsStateChanged != null && AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable() != isAdAvailable)
            {
                isAdAvailable = AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable();
                AdsStateChanged.Invoke(isAdAvailable);
            }
            // One tick per second, so the countdown text and the rollover check can lag the clock
            // by up to a second.
            yield return new WaitForSeconds(1f);
        }
        
    }
}
