/// <summary>
/// The string values, not the member names, are what get recorded. Renaming a constant changes
/// nothing sent, but editing its text changes the event name.
/// </summary>
public static class StaticStringsEvent
{
    /// <summary>
    /// These are opaque codes whose meaning lives only in the trailing comments, so keep each
    /// number paired with its meaning.
    /// </summary>
    public const string DEVICEINFO_IPHONE = "event_1"; // event param deviceinfo iphone
    public const string DEVICEINFO_IPAD = "event_2"; // event param deviceinfo ipad
    public const string FIRST_RATE = "event_3"; // event param first 5 star
    public const string INTERSITIAL_SHOW_COUNT = "event_4"; // event param intersitial show count
    public const string VIDEO_SHOW_COUNT = "event_5"; // event param video show count
    public const string SECOND_LAUNCH_DAY = "event_6"; // event param second day launch
    public const string VIDEO_AND_INTERITIAL_COUNT = "event_7"; // event param sum of video and intersital show count

    /// <summary>
    /// LABEL_SUCCESS and LABEL_FAIL hold the same text as success and fail below. A consumer
    /// comparing strings cannot tell them apart.
    /// </summary>
    public const string LABEL_SUCCESS = "success"; 
    public const string LABEL_FAIL = "fail";
    public const string LABEL_VIDEO_BREAK = "break"; 
    public const string LABEL_CLOSE = "close"; 

    public const string MOREGAMES_CLICK = "getmoregames_click"; //join the more games click
    public const string LABEL_MOREGAMES_CLICK_RED = "red";
    public const string LABEL_MOREGAMES_CLICK_WITHOUTRED = "initiative";
    public const string MOREGAMES_SHOW = "crosspromotion_show"; //more games page view

    /// <summary>
    /// Suffixes are appended to a placement name. For example, "Shop" + VIDEO_SHOW_SUFFIX gives
    /// "Shop_video_show".
    /// </summary>
    public const string VIDEO_CLICK_SUFFIX = "_click"; //video click succesfully
    public const string VIDEO_SHOW_SUFFIX = "_video_show"; //video can be played
    public const string VIDEO_REWARD_SUFFIX = "_video_reward"; //video reward
    public const string INTERSITIAL_AD_SHOW = "inter_show"; //intersitial ad is ok

    public const string SHARE = "share"; //share

    public const string FIRST_RATE_TOKEN = ""; // analytics token for first 5 star
    public const string INTERSITIAL_SHOW_COUNT_TOKEN = ""; // analytics token for intersital show count
    public const string VIDEO_SHOW_COUNT_TOKEN = ""; // analytics token for video show count
    public const string SECOND_LAUNCH_DAY_TOKEN = ""; // analytics token for second day launch
    public const string NATIVE_SHOW_TOKEN = ""; // analytics token for native ad show;
    public const string VIDEO_AND_INTERITIAL_COUNT_TOKEN = ""; // analytics token for video and interstial
    public const string PLAY_10_TOKEN = ""; // analytics token for 10 plays succesfully
    public const string GAME_FINISH = ""; // analytics token for game reviewed

    public const string LABEL_NEW = "new"; // Active users are new users
    public const string LABEL_REGULAR = "regular"; //Active users are regular

    public const string INITIALIZATION = "Initialization";

    public const string PRE_START= "pre_start";

    public const string Behavior = "Behavior";
    public const string IAP = "IAP";
    public const string guide = "guide";
    public const string Stage = "Stage";
    public const string level = "level";
    public const string complete = "complete";
    public const string enter = "enter";
    public const string fail = "fail";
    public const string revive = "revive";
    public const string finish = "finish";
    public const string click = "click";
    public const string success = "success";
    public const string buy = "buy";
    /// <summary>
    /// The values spell "ADS" in upper case, unlike the member names. String == is case-sensitive,
    /// so "removeAds1" does not equal this value.
    /// </summary>
    public const string removeAds1 = "removeADS1";
    public const string removeAds2 = "removeADS2";
    public const string main = "main";
    public const string crosspromotion = "crosspromotion";
    public const string impression = "impression";
    public const string getmoregames = "getmoregames";
    public const string skin = "skin";
    public const string times = "times";
    public const string Basic = "Basic";
    public const string start = "start";
    public const string retry = "retry";
    public const string NoAds = "NoAds";
    public const string NoAds2 = "NoAds2";
    public const string Ad = "Ad";
    public const string show = "show";
    public const string native_show = "native_show";
    public const string native_show_fail = "native_show_fail";
    public const string inter = "inter";
    public const string resource_events = "resource_events";
    /// <summary>
    /// The values are capitalized ("Video", "NoVideo") while the member names are not.
    /// </summary>
    public const string video = "Video";
    public const string no_video = "NoVideo";
    public const string GarvotroCoin = "GarvotroCoin";
    public const string reward = "reward";
    public const string spend = "spend";
    public const string spendCoin = "spendCoin";
    public const string Noadspage = "Noadspage";
    public const string all = "all";
    /// <summary>
    /// This is a composite-format placeholder. string.Format(x, 3) yields "3".
    /// </summary>
    public const string x = "{0}";
    public const string UserProcesses = "User-Processes";



    public const string Shop = "Shop";
    public const string Daily = "Daily";
    public const string UnlockRandom = "UnlockRandom";
    public const string SkinUnlock = "SkinUnlock";
    public const string Bonus = "Bonus";
    public const string Power = "Power";

    public const string FreeKey = "FreeKey";
    public const string CoinMore = "CoinMore";
    public const string KeyMore = "KeyMore";
    public const string Ignite = "Ignite";
    public const string DailySkin = "DailySkin";
    public const string Skip = "Skip";
    public const string SkipLevel = "SkipLevel";
    public const string Next = "Next";
}
