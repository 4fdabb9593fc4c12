// Stand-in for the Android side of the game: the channel SDK's Activity
// ("com.unity3d.player.UnityPlayer".currentActivity) and android.widget.Toast, reached through
// AndroidJavaClass/AndroidJavaObject. Ads are ready unless told otherwise. The Activity answers:
//   getBigNativeFlag / getIntersFlag / getVideoFlag -> AdsReady; isSupportExit -> SupportsExit;
//   reqeustChannelValue -> Channel; runOnUiThread(runnable) runs it;
//   ReciveMessageFromUnity(type, msg): recorded in Requests and printed. Banner (4: msg "0"/"1"),
//   hide banner (14), interstitial (3), rewarded video (5), native ad (19 show, 16 hide), more
//   games (18), exit dialog (8) also set LastShown / BannerShown / NativeShown. A rewarded video
//   answers on the next frame through the object "MarReceive": recieveMessageFromAndroid with
//   {"type":7,"msg":"1"}, or "0" when CloseNextVideoEarly was set (it then clears). Init (0) answers
//   type 0, login (1) answers type 2, payment (2) answers type 5 unpaid:
//   {"payResult":PayUnpaid,"productId":<ProductId>,"orderId":""}.
//   Toast.makeText(context, text, duration).show() prints the text and adds it to Toasts.
// Host API, public static class AndroidHost (namespace UnityEngine):
//   string Channel = "1007"          the channel code (1000 test mode, 1005 XIAOMI, 1007 OPPO,
//                                     1008 VIVO, 1012 HUAWEI, 1238 other)
//   bool AdsReady = true             what the ad readiness flags answer
//   bool SupportsExit                what isSupportExit answers (false: the Back key quits)
//   bool CloseNextVideoEarly         the viewer closes the next rewarded video early ("0")
//   const int PayUnpaid = 0          payResult of the unpaid answer
//   string LastShown                 "banner", "interstitial", "rewarded video", "native ad",
//                                     "more games" or "exit dialog"; null before any
//   bool BannerShown, NativeShown    whether a banner / native ad is up
//   List<string> Requests            each ReciveMessageFromUnity: "<name> <msg>" (e.g. "BannerAD 0",
//                                     "ShowRewardedVideo"), names as in MarReceive.SendAndroid
//   List<string> Toasts              each toast text shown
//   string Describe()                one line for the screen print
//   void Reset()                     all of the above back to the defaults
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class AndroidHost
    {
        public const int PayUnpaid = 0;

        public static string Channel = "1007";
        public static bool AdsReady = true;
        public static bool SupportsExit;
        public static bool CloseNextVideoEarly;
        public static string LastShown;
        public static bool BannerShown;
        public static bool NativeShown;
        public static List<string> Requests = new List<string>();
        public static List<string> Toasts = new List<string>();

        private const string PlayerClass = "com.unity3d.player.UnityPlayer";
        private const string ToastClass = "android.widget.Toast";
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly object activity = new object();
        private static readonly object playerClass = new object();
        private static readonly object toastClass = new object();

        private sealed class Toast
        {
            public string text;
        }

        public static string Describe()
        {
            return "SDK: banner " + (BannerShown ? "shown" : "hidden") + ", native ad " + (NativeShown ? "shown" : "hidden")
                + ", last asked to show: " + (LastShown ?? "nothing");
        }

        public static void Reset()
        {
            Channel = "1007";
            AdsReady = true;
            SupportsExit = false;
            CloseNextVideoEarly = false;
            LastShown = null;
            BannerShown = false;
            NativeShown = false;
            Requests.Clear();
            Toasts.Clear();
        }

        // ---- the Java side, for AndroidJavaObject/AndroidJavaClass ----

        internal static object FindClass(string className)
        {
            if (className == PlayerClass)
                return playerClass;
            if (className == ToastClass)
                return toastClass;
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        internal static object New(string className, object[] args)
        {
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " in the stand-in");
        }

        internal static object GetStatic(string className, string field)
        {
            if (className == PlayerClass && field == "currentActivity")
                return new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", activity, true);
            if (className == ToastClass && field == "LENGTH_SHORT")
                return 0;
            if (className == ToastClass && field == "LENGTH_LONG")
                return 1;
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + field);
        }

        internal static object InvokeStatic(string className, string method, object[] args)
        {
            if (className == ToastClass && method == "makeText" && args.Length == 3)
                return new AndroidJavaObject(ToastClass, new Toast { text = Convert.ToString(args[1]) }, true);
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + method);
        }

        internal static object Invoke(AndroidJavaObject target, string method, object[] args)
        {
            if (target.instance == activity)
                return ActivityCall(method, args);
            if (target.instance is Toast toast && method == "show")
            {
                Toasts.Add(toast.text);
                EngineHost.Output("Toast: " + toast.text);
                return null;
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + target.className + "." + method);
        }

        private static object ActivityCall(string method, object[] args)
        {
            switch (method)
            {
                case "getBigNativeFlag":
                case "getIntersFlag":
                case "getVideoFlag":
                    return AdsReady;
                case "isSupportExit":
                    return SupportsExit;
                case "reqeustChannelValue":
                    return Channel;
                case "runOnUiThread":
                    if (args.Length == 1 && args[0] is AndroidJavaRunnable run)
                    {
                        run();
                        return null;
                    }
                    break;
                case "ReciveMessageFromUnity":
                    if (args.Length == 2 && args[0] is int type)
                    {
                        Receive(type, Convert.ToString(args[1]) ?? "");
                        return null;
                    }
                    break;
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: UnityPlayerActivity." + method);
        }

        private static readonly string[] names =
        {
            "InitSDK", "Login", "Pay", "ShowInterVideo", "BannerAD", "ShowRewardedVideo", "Gift", "payOK", "Exit",
            "9", "10", "ShowSplash", "queryGameData", "OpenMoment", "HideBanner", "getBigNativeFlag", "hideBigNative",
            "checkBigNative", "OpenMoreGame", "showBigNative",
        };

        private static void Receive(int type, string msg)
        {
            string name = type >= 0 && type < names.Length ? names[type] : type.ToString();
            string request = msg.Length > 0 ? name + " " + msg : name;
            Requests.Add(request);
            switch (type)
            {
                case 0:
                    Answer(0, "");
                    break;
                case 1:
                    Answer(2, "");
                    break;
                case 2:
                    Answer(5, JsonSerializer.Serialize(new Dictionary<string, object>
                    {
                        ["payResult"] = PayUnpaid, ["productId"] = ProductOf(msg), ["orderId"] = "",
                    }, jsonOptions));
                    Print("payment asked (" + msg + "); answered unpaid");
                    return;
                case 3:
                    Shown("interstitial");
                    return;
                case 4:
                    BannerShown = true;
                    Shown("banner");
                    return;
                case 14:
                    BannerShown = false;
                    Print("banner hidden");
                    return;
                case 5:
                    string result = CloseNextVideoEarly ? "0" : "1";
                    CloseNextVideoEarly = false;
                    Shown("rewarded video");
                    Answer(7, result);
                    return;
                case 19:
                    NativeShown = true;
                    Shown("native ad");
                    return;
                case 16:
                    NativeShown = false;
                    Print("native ad hidden");
                    return;
                case 18:
                    Shown("more games");
                    return;
                case 8:
                    Shown("exit dialog");
                    return;
            }
            Print(request);
        }

        private static void Shown(string what)
        {
            LastShown = what;
            Print(what + " shown");
        }

        private static void Print(string line)
        {
            EngineHost.Output("Android SDK: " + line);
        }

        private static string ProductOf(string payJson)
        {
            try
            {
                using (JsonDocument d = JsonDocument.Parse(payJson))
                {
                    if (d.RootElement.TryGetProperty("ProductId", out JsonElement id))
                        return id.ToString();
                }
            }
            catch (JsonException)
            {
            }
            return "";
        }

        // The SDK answers through UnitySendMessage("MarReceive", "recieveMessageFromAndroid", json)
        // on the next frame.
        private static void Answer(int type, string msg)
        {
            string json = JsonSerializer.Serialize(new Dictionary<string, object> { ["type"] = type, ["msg"] = msg }, jsonOptions);
            EngineHost.RunNextFrame(() =>
            {
                GameObject receiver = GameObject.Find("MarReceive");
                if (receiver == null)
                {
                    EngineHost.Output("Android SDK: no active object \"MarReceive\"; answer " + json + " dropped");
                    return;
                }
                receiver.SendMessage("recieveMessageFromAndroid", json);
            });
        }
    }
}
