// Stand-in for the Unity engine's Application: persistentDataPath is EngineHost.DataPath; OpenURL
// prints "OpenURL: <url>" and Quit prints "Application.Quit" through EngineHost.Output and sets
// EngineHost.QuitRequested. The player runs as an Android build; persistentDataPath is created on use.
namespace UnityEngine
{
    public static class Application
    {
        // The folder exists whenever the game asks for it, as on a device.
        public static string persistentDataPath
        {
            get
            {
                System.IO.Directory.CreateDirectory(EngineHost.DataPath);
                return EngineHost.DataPath;
            }
        }

        public static string temporaryCachePath => persistentDataPath;

        public static int targetFrameRate { get; set; } = -1;

        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static bool isMobilePlatform => true;

        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static bool runInBackground { get; set; }

        public static void OpenURL(string url) => EngineHost.Output("OpenURL: " + url);

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            EngineHost.QuitRequested = true;
            EngineHost.Output("Application.Quit");
        }
    }
}
