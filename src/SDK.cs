/*
 * Wraps MarReceive for game code as a scene singleton that picks a channel, shows or simulates
 * ads, and routes rewarded-video results to per-request callbacks. Start attaches a MarReceive to
 * the same object, registers this component as its ad listener, reads the channel code and derives
 * the Contact and OpenGame flags from it. In debug mode the ad methods stay inside Unity, logging
 * and in some cases activating placeholder objects. Video enqueues each request and RewardVideo
 * dequeues one per result, so requests and results pair up in order.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Object = System.Object;

public class SDK : ADListener
{
    //测试平台
    [Header("测试平台")] public Honor _honor = Honor.OPPO;

    /// <summary>
    /// Start resets this to false and sets it true only when the activity reports the default
    /// channel code.
    /// </summary>
    [Header("是否进行测试")] public bool isdebug;

    [Header("是否登陆")] public bool isLogin = true;

    //Android Honor所对应编号
    private class AndroidHonor
    {
        /// <summary>
        /// Holds the channel code chosen in Start; Start and NativeAd compare it with the fixed
        /// codes below by string equality.
        /// </summary>
        private static string honornumber;


        public static string DefHonor
        {
            get { return "1000"; }
        }

        public static string Honornumber
        {
            get { return honornumber; }
            set { honornumber = value; }
        }

        //小米
        public static string XIAOMI
        {
            get { return "1005"; }
        }

        //OPPO
        public static string OPPO
        {
            get { return "1007"; }
        }

        //VIVO
        public static string VIVO
        {
            get { return "1008"; }
        }

        //HUAWEI
        public static string HUAWEI
        {
            get { return "1012"; }
        }

        public static string OTHER
        {
            get { return "1238"; }
        }

        /// <summary>
        /// Maps an Honor value to its code string; for example (int)Honor.VIVO is 2 and returns
        /// VIVO, while any out-of-range int falls back to OPPO.
        /// </summary>
        public static string DHonor(int i)
        {
            switch (i)
            {
                case (int) Honor.XIAOMI:
                    return XIAOMI;
                case (int) Honor.OPPO:
                    return OPPO;
                case (int) Honor.VIVO:
                    return VIVO;
                case (int) Honor.HUAWEI:
                    return HUAWEI;
                case (int) Honor.OTHER:
                    return OTHER;
                default:
                    return OPPO;
            }
        }
    }


    //渠道平台
    public enum Honor
    {
        XIAOMI,
        OPPO,
        VIVO,
        HUAWEI,
        OTHER,
    }

    //视频
    public enum Video_
    {
        fail,
        Finish,
    }

    [Header("--------仅供测试使用，输入无作用--------")] public string Company = "studio.example";

    [Header("是否图形广告")] public bool isAd = false;

    //视频
    [Header("激励视频")] public Video_ video;

    [Header("错误窗口")] public GameObject tips;
    [Header("ban广告")] public GameObject banner_;
    [Header("原生广告")] public GameObject native_;
    [Header("Inter广告")] public GameObject inter_;
    public static SDK Instance { get; private set; }

    private MarReceive marReceive;

    /// <summary>
    /// Pending rewarded-video requests in show order; each RewardVideo call removes the oldest, and
    /// a result arriving with nothing queued makes Dequeue throw.
    /// </summary>
    private Queue<AReward.ADData> RewardCallback = new Queue<AReward.ADData>();

    public GameObject Tips
    {
        get { return tips; }
        set { tips = value; }
    }

    /// <summary>
    /// Static, so the value set in Start outlives this instance; Contanct objects read it through
    /// Contact in OnEnable.
    /// </summary>
    public static bool contact;

    public bool Contact
    {
        get { return contact; }
        set { contact = value; }
    }

    public static bool openGame;
    public bool OpenGame
    {
        get { return openGame; }
        set { openGame = value; }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A newer SDK replaces the existing one: the older instance's whole GameObject is
            // destroyed and Instance is repointed, so the last SDK to awaken wins.
            Destroy(Instance.gameObject);
            Instance = this;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        isdebug = false;
        isLogin = true;
        //自动为挂在对象赋予MarReceive组件
        gameObject.AddComponent(typeof(MarReceive));
        //实例化
        marInit(Instance);

        // Hides the toast panel at startup; Tips must be assigned in the inspector.
        Tips.SetActive(false);


        //判空
        if (marReceive == null)
        {
            // Repeats the registration if the first lookup found no MarReceive.
            marInit(Instance);
        }



        // Because isdebug was cleared above, the activity's channel string is used here rather
        // than the inspector channel.
        AndroidHonor.Honornumber = isdebug ? AndroidHonor.DHonor((int) _honor) : marReceive.getChannelName();

        //测试专用使用固定值
        if (AndroidHonor.Honornumber == AndroidHonor.DefHonor || isdebug)
        {
            // Receiving the default code switches debug mode on for every later call on this
            // instance.
            isdebug = true;
            print("dev-----DeBug Mode：" + AndroidHonor.Honornumber);
            print("SDK Start-----dev");
        }

        // Contact is false only for the XIAOMI and HUAWEI codes; any other string makes it true.
        Contact = !(AndroidHonor.Honornumber == AndroidHonor.XIAOMI || AndroidHonor.Honornumber == AndroidHonor.HUAWEI);

        // OpenGame is true only for the OPPO code.
        OpenGame = AndroidHonor.Honornumber == AndroidHonor.OPPO;
    }

    void OnEnable()
    {


    }

    /// <summary>
    /// 退出
    /// </summary>
    void Update()
    {
        // This exit handling does not check isdebug.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (marReceive.isSupportExit())
            {
                marReceive.Exit();
            }
            else
            {
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// 初始化marrece组件
    /// </summary>
    /// <returns></returns>
    void marInit(ADListener adListener)
    {

        // Start passes Instance, which is this SDK, so onResult messages reach RewardVideo. The
        // debug and login flags are copied here, before Start decides debug mode, and later
        // changes to isdebug are not mirrored.
        marReceive = GetComponent<MarReceive>();
        marReceive.initADListener(adListener);
        if (marReceive.adListener == null)
        {
            Debug.Log("adListener is null");
        }

        if (marReceive == null)
        {
            Debug.Log("Error! MarReceive initialization failed");
            return;
        }

        //debug开关
        marReceive.isgebug = isdebug;
        marReceive.isLogin = isLogin;
    }


    //Banner广告 0/1：显示，2：隐藏
    public int Banner(string code = "0")
    {
        // Debug mode returns 100 for any code; otherwise codes other than "0", "1" or "2" return
        // 200 without calling Android.
        if (isdebug)
        {
            if (isAd)
            {
                banner_.SetActive(true);
            }
            print("------------------------------------------------------------------------->Banner:" + code);
            return 100;
        }

        switch (code)
        {
            case "0":
            case "1":
                marReceive.ShowBanner(code);
                return 100;
            case "2":
                marReceive.HideBanner();
                return 100;
            default:
                return 200;
        }
    }

    //插屏
    public void Inters()
    {
        if (isdebug)
        {
            if (isAd)
            {
                inter_.SetActive(true);
            }
            print("------------------------------------------------------------------------->Inters");
            return;
        }

        // Invoke looks intes up by name, so renaming that method stops interstitials without a
        // compile error; calling Inters twice within 0.8 s schedules two attempts.
        Invoke("intes", 0.8f);
    }
    protected void intes()
    {
        if (marReceive.getIntersFlag())
        {
            marReceive.ShowInters();
        }
    }
    //视频
    public bool Video(AReward.ADData request)
    {
        // In debug the result is simulated immediately from the inspector's video value; for
        // example Finish (1) sends "1" and the callback receives true.
        if (isdebug)
        {
            print("------------------------------------------------------------------------->Vides");
            RewardCallback.Enqueue(request);
            RewardVideo(((int) video).ToString());
            return true;
        }

        if (marReceive.getVideoFlag())
        {
            RewardCallback.Enqueue(request);
            marReceive.ShowReward();
            return true;
        }
        else
        {
            // When no ad is ready nothing is queued, which keeps the queue in step with future
            // results.
            AndroidToast("暂时没有获取到广告");
            return false;
        }
    }
    public void OpenMoreGame() {
        if (isdebug)
        {
            Debug.Log("------------------------------------------------------------------------->OpenMoreGame:更多游戏");
            return;
        }
        marReceive.OpenMoreGame();
    }
    //原生广告（小米、OPPO）
    public bool NativeAd(string funname)
    {
        // Applies only to the XIAOMI or OPPO codes and returns false otherwise, even in debug
        // mode; "show" succeeds only when the activity reports a native ad ready, and unknown
        // names return false.
        if (!(AndroidHonor.Honornumber == AndroidHonor.XIAOMI || AndroidHonor.Honornumber == AndroidHonor.OPPO))
        {
            return false;
        }

        if (isdebug)
        {
            if (isAd)
            {
                if (funname == "show")
                {
                    native_.SetActive(true);
                }
            }
            Debug.Log("------------------------------------------------------------------------->原生:" + funname);
            return true;
        }

        switch (funname)
        {
            case "show":
                if (marReceive.getBigNativeFlag())
                {
                    marReceive.showBigNative();
                    return true;
                }

                break;
            case "hide":
                marReceive.hideBigNative();
                return true;
            case "click":
                marReceive.checkBigNative();
                return true;

        }
        return false;
    }
    //Toast
    public void AndroidToast(string info)
    {
        // The in-game Tips panel, which needs a child named Text with a Text component, is always
        // shown and is closed through close after 1.5 s.
        Tips.SetActive(true);
        tips.transform.Find("Text").gameObject.GetComponent<Text>().text = info;
        Invoke("close", 1.5f);
        if (isdebug) return;

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");


        // The native toast is posted through runOnUiThread because Android requires toasts to be
        // shown from the UI thread; in debug mode this step is skipped.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            Toast.CallStatic<AndroidJavaObject>("makeText", currentActivity, info, Toast.GetStatic<int>("LENGTH_LONG"))
                .Call("show");
        }));
    }
    void close()
    {
        Tips.SetActive(false);
    }

    //视频回调
    public override void RewardVideo(String code)
    {
        // Any code dequeues the oldest request; the callback receives true only for "1", together
        // with the request's OperValue, and "0" additionally shows a failure toast.
        if (code == "0")//失败
        {
            AndroidToast("领取失败~ \n 视频中途退出。。。。。");
        }
        AReward.ADData request = RewardCallback.Dequeue();
        request.SuccessCallback?.Invoke(code == "1", request.OperValue);
        if (code == "1") UIManager.ui.AddViewToFreeNoAds(1);
    }
}
