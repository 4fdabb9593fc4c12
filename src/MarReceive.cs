/*
 * Bridges Unity and the Android activity in both directions. Outgoing requests go through
 * SendMessageToAndroid, which calls the activity's ReciveMessageFromUnity with a SendAndroid code
 * and a string payload; readiness queries instead call bool methods on the activity directly.
 * Incoming messages arrive at recieveMessageFromAndroid as JSON with type and msg fields, and
 * Dowork routes them by FromAndroid code to whichever listener was registered through the init
 * methods. Awake renames the object to MarReceive and keeps it across scene loads, and GetInstance
 * looks it up by that name.
 */
using LitJson;
using UnityEngine;

public class MarReceive : MonoBehaviour
{
    /// <summary>
    /// Codes passed as the Type argument of SendMessageToAndroid; they travel as raw ints, so
    /// changing a value changes which request the activity receives.
    /// </summary>
    public class SendAndroid
    {
        public const int InitSDK = 0;//初始化SDK
        public const int Login = 1;//登录
        public const int Pay = 2;//支付
        public const int ShowInterVideo = 3;//插屏
        public const int BannerAD = 4;//banner
        public const int ShowRewardedVideo = 5;//视频
        public const int Gift = 6;//礼包兑换
        public const int payOK = 7;//服务器单独通知服务端处理后才会调用，不需要游戏处理
        public const int Exit = 8;//退出
        public const int ShowSplash = 11;//国内审核闪屏
        public const int queryGameData = 12;//审核配置
        public const int OpenMoment = 13;//朋友圈
        public const int HideBanner = 14;//隐藏banner
        public const int getBigNativeFlag = 15;//获取原生广告是否准备好
        public const int hideBigNative = 16;//隐藏原生广告
        public const int checkBigNative = 17;//查询原生广告点击事件
        public const int OpenMoreGame = 18;//更多游戏界面
        public const int showBigNative = 19;//显示原生广告
    }

    /// <summary>
    /// Codes read from the type field of incoming JSON and matched in Dowork; Exit is matched but
    /// does nothing, and a type with no matching case is ignored.
    /// </summary>
    public class FromAndroid
    {
        public const int InitSDKSuccessful = 0;
        public const int InitSDKFail = 1;
        public const int LoginSuccess = 2;
        public const int LoginFail = 3;
        public const int Exit = 4;
        public const int PayResult = 5;
        public const int onRedeemResult = 6;
        public const int onResult = 7;
        public const int onResourceResult = 8;
    }

    /// <summary>
    /// Set by SDK.marInit from SDK's own isLogin.
    /// </summary>
    public bool isLogin;
    /// <summary>
    /// Refreshed by every GetInstance call; Awake does not assign it.
    /// </summary>
    public static MarReceive instance;

    /// <summary>
    /// Public because SDK.marInit reads it back after registering; onResult messages are handed to
    /// it.
    /// </summary>
    public ADListener adListener;
    /// <summary>
    /// Each listener is set through its matching init method, and calling that method again simply
    /// overwrites the previous reference.
    /// </summary>
    private LoginListener loginListener;
    private PayListener payListener;
    private GiftListener giftListener;
    private QueryGameDataListener QueryGameDataListener;


    /// <summary>
    /// Set by SDK.marInit from SDK's isdebug at the moment marInit runs.
    /// </summary>
    public bool isgebug = true;

    public static MarReceive GetInstance()
    {
        // Finds the active object named MarReceive, the name Awake assigns; if no such object
        // exists, Find returns null and the GetComponent call throws.
        instance = GameObject.Find("MarReceive").GetComponent<MarReceive>();
        return instance;
    }

    public void initADListener(ADListener adListener)
    {
        this.adListener = adListener;
    }

    public void initLoginListener(LoginListener loginListener)
    {
        this.loginListener = loginListener;
    }

    public void initPayListener(PayListener payListener)
    {
        this.payListener = payListener;
    }

    public void initGiftListener(GiftListener giftListener)
    {
        this.giftListener = giftListener;
    }

    public void initQueryGameDataListener(QueryGameDataListener QueryGameDataListener)
    {
        this.QueryGameDataListener = QueryGameDataListener;
    }
    void Awake()
    {
        // Renaming the object ties it to the name GetInstance searches for, and DontDestroyOnLoad
        // keeps the component and its registered listeners alive across scene changes.
        gameObject.name = "MarReceive";
        DontDestroyOnLoad(this);
    }
    /// <summary>
    /// 无论android调用任何方法，都会是这个方法返回，通过type来确定具体操作类型
    /// </summary>
    /// <param name="data"></param>
    public void recieveMessageFromAndroid(string data)
    {
        // Expects a JSON object whose type parses as an int and whose msg is passed on unparsed;
        // for example {"type":5,"msg":"..."} reaches the PayResult case with the inner string. A
        // missing field or a non-numeric type throws before Dowork runs.
        JsonReader reader = new JsonReader(data);
        JsonData json = JsonMapper.ToObject(reader);
        int Type = int.Parse(json["type"].ToString());
        string msg = json["msg"].ToString();
        Dowork(Type, msg);
    }
    /// <summary>
    /// Can also be called directly with an already split type and msg; for example Dowork(7, "1")
    /// hands "1" to adListener.RewardVideo.
    /// </summary>
    public void Dowork(int Type, string msg)
    {
        switch (Type)
        {
            // The four init and login cases only log and then forward to loginListener, skipping
            // silently when no listener is registered.
            case FromAndroid.InitSDKSuccessful:
                {
                    Debug.Log("Unity InitSDKSuccessful ================================= MSRSDK =============================== 调用成功");
                    if (loginListener != null)
                    {
                        loginListener.InitSDKSuccessful();
                    }
                }
                break;
            case FromAndroid.InitSDKFail:
                {
                    Debug.Log("Unity InitSDKFail ================================= MSRSDK =============================== 调用失败");
                    if (loginListener != null)
                    {
                        loginListener.InitSDKFail();
                    }
                }
                break;
            case FromAndroid.LoginSuccess:
                {
                    Debug.Log("Unity LoginSuccess=================================MSRSDK===============================调用成功");
                    if (loginListener != null)
                    {
                        loginListener.LoginSuccess();
                    }
                }
                break;
            case FromAndroid.LoginFail:
                {
                    Debug.Log("Unity LoginFail====================================MSRSDK===============================调用失败");
                    if (loginListener != null)
                    {
                        loginListener.LoginFail();
                    }
                }
                break;
            case FromAndroid.PayResult:
                {
                    // Here msg is itself a JSON object; payResult must parse as an int, while
                    // productId and orderId are forwarded as strings.
                    JsonReader payResult = new JsonReader(msg);
                    JsonData payR = JsonMapper.ToObject(payResult);
                    int payResults = int.Parse(payR["payResult"].ToString());
                    string payProductKey = payR["productId"].ToString();
                    string payorderId = payR["orderId"].ToString();
                    payListener.PayResult(payResults, payProductKey, payorderId);
                }
                break;
            case FromAndroid.onRedeemResult:
                {
                    JsonReader redeemReader = new JsonReader(msg);
                    JsonData redeem = JsonMapper.ToObject(redeemReader);
                    // The explicit int conversion requires propNumber to be a JSON integer, so a
                    // quoted number fails here, unlike the int.Parse used in the pay case.
                    int propNumber = (int)redeem["propNumber"];
                    string propType = redeem["propType"].ToString();
                    string onRedeemmsg = redeem["msg"].ToString();
                    giftListener.onRedeemResult(propNumber, propType, onRedeemmsg);
                }
                break;
            case FromAndroid.onResult:
                {
                    //视频广告结果，交给广告监听处理
                    adListener.RewardVideo(msg);
                }
                break;
            case FromAndroid.onResourceResult:
                {
                    //获取到审核参数结果，msg为json字符串，其中包含了审核参数
                    this.QueryGameDataListener.onResourceResult(msg);
                }
                break;
            // Exit is acknowledged without any action.
            case FromAndroid.Exit:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// 登录
    /// </summary>
    public void Login()
    {
        // SendMessageToAndroid returns nothing, so a login outcome can only come back later as an
        // incoming message.
        SendMessageToAndroid(SendAndroid.Login, "");
        Debug.Log("Unity调用登录");

    }
    /// <summary>
    /// 支付
    /// </summary>
    public void Pay(int Price, string ProductId, string ProductName, string ProductDesc)
    {
        // Packs the four arguments into one JSON object; for example Pay(600, "p1", "Gem", "x")
        // sends {"Price":600,"ProductId":"p1","ProductName":"Gem","ProductDesc":"x"} under the Pay
        // code.
        JsonData send = new JsonData();
        send["Price"] = Price;
        send["ProductId"] = ProductId;
        send["ProductName"] = ProductName;
        send["ProductDesc"] = ProductDesc;
        SendMessageToAndroid(SendAndroid.Pay, send.ToJson());
    }
    /// <summary>
    /// G平台服务器单独通知游戏中断不需要调用
    /// </summary>
    /// <param name="orderId"></param>
    public void setPropDeliveredComplete(string orderId)
    {
        // The order id is sent as a raw string rather than wrapped in JSON.
        SendMessageToAndroid(SendAndroid.payOK, orderId);
    }
    public void Gift(string msg)
    {
        SendMessageToAndroid(SendAndroid.Gift, msg);
    }
    /// <summary>
    /// banner广告
    /// </summary>
    /// <returns></returns>
    public void ShowBanner(string msg)
    {
        SendMessageToAndroid(SendAndroid.BannerAD, msg);
    }
    public void HideBanner()
    {
        SendMessageToAndroid(SendAndroid.HideBanner, "");
    }
    public void ShowSplash()
    {
        SendMessageToAndroid(SendAndroid.ShowSplash, "");
    }
    public void ShowInters()
    {
        // Readiness is checked synchronously first; when no interstitial is ready, nothing is sent
        // and the caller gets no signal.
        if (getIntersFlag())
        {
            SendMessageToAndroid(SendAndroid.ShowInterVideo, "");
        }
    }
    public void ShowReward()
    {
        // Same gate as ShowInters: when no video is ready, nothing is sent and the caller is not
        // told.
        if (getVideoFlag())
        {
            SendMessageToAndroid(SendAndroid.ShowRewardedVideo, "");
        }
    }
    public void Exit()
    {
        SendMessageToAndroid(SendAndroid.Exit, "");
    }
    /// <summary>
    /// 查询审核参数
    /// </summary>
    /// <param name="Url"></param>
    public void queryGameData(string Url)
    {
        // The Url goes out as the raw payload; its result is expected as an onResourceResult
        // message for QueryGameDataListener.
        SendMessageToAndroid(SendAndroid.queryGameData, Url);
    }
    public void Openforum()
    {
        SendMessageToAndroid(SendAndroid.OpenMoment, "");
    }
    /// <summary>
    /// ------------------------------------------------------------
    /// 原生
    /// </summary>
    /// <returns></returns>
    public bool getBigNativeFlag()
    {
        // Each flag query fetches UnityPlayer.currentActivity and calls a bool method on it, and
        // the using blocks dispose both Java references after the call.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            return currentActivity.Call<bool>("getBigNativeFlag");
        }
    }
    public bool getIntersFlag()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            return currentActivity.Call<bool>("getIntersFlag");
        }
    }
    public bool getVideoFlag()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            return currentActivity.Call<bool>("getVideoFlag");
        }
    }
    public void showBigNative() {
        SendMessageToAndroid(SendAndroid.showBigNative, "");
    }
    public void hideBigNative()
    {
        SendMessageToAndroid(SendAndroid.hideBigNative, "");
    }
    public void checkBigNative()
    {
        SendMessageToAndroid(SendAndroid.checkBigNative, "");
    }
    public void OpenMoreGame()
    {
        SendMessageToAndroid(SendAndroid.OpenMoreGame, "");
    }
    public bool isSupportExit()
    {
        // Called by SDK.Update when Escape is released, to choose between the activity's exit flow
        // and Application.Quit.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("isSupportExit");
    }
    //unity调用，发送数据到android
    public void SendMessageToAndroid(int Type, string msg)
    {//发送到java   
        // Every outgoing request funnels through here as an int code plus a string payload, with
        // an empty string sent when a request carries no data.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            currentActivity.Call("ReciveMessageFromUnity", Type, msg);
        }
    }
    public string getChannelName()
    {
        // Returns the activity's reqeustChannelValue string, which SDK.Start compares against its
        // channel code table.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("reqeustChannelValue");
    }
}
