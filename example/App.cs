// The host program's part: starts the game on the scene that Scene builds, runs its frames and
// carries out the typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public class App
    {
        public const string Commands =
@"wait SECONDS          let game time pass
tap X Y               press and release on the game view at a viewport point (0..1, 0..1)
press X Y | drag X Y | release    the same in steps
click NAME            press a UI object by name (or path, e.g. Shop/Close)
choose NAME INDEX     pick an entry of a dropdown
type NAME TEXT        enter text into an input field
key NAME              press a key: Escape (Back), Left, Right, Up, Down
leave | return        the player leaves the app and comes back
closevideo            the viewer closes the next rewarded video early
screen                print the screen
restart               quit and start the app again on the same data folder
quit                  quit";

        static Dictionary<FieldInfo, object> statics;

        public readonly string DataPath;
        public bool Quit { get; private set; }

        public App(string dataPath, string channel = "1007", bool verbose = false, bool exitDialog = false)
        {
            DataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            AndroidHost.Channel = channel;
            AndroidHost.SupportsExit = exitDialog;
            EngineHost.Verbose = verbose;
        }

        // Starts the app as a new process would: the game's static state as at launch, an empty
        // engine, the scene built and woken, and its first frames run.
        public void Start()
        {
            string channel = AndroidHost.Channel;
            bool exitDialog = AndroidHost.SupportsExit;
            ResetStatics();
            EngineHost.Reset();
            Input.HostReset();
            AndroidHost.Reset();
            AndroidHost.Channel = channel;
            AndroidHost.SupportsExit = exitDialog;
            UnityEngine.Purchasing.StoreHost.Reset();
            EngineHost.DataPath = DataPath;
            EngineHost.SceneLoader = index => Scene.Build();
            Assets.Register();
            Scene.Build();
            Wait(1f);
        }

        public void Restart()
        {
            EngineHost.Broadcast("OnApplicationQuit", null);
            Start();
        }

        public void Wait(float seconds)
        {
            EngineHost.Advance(seconds);
        }

        // Carries out one command line; false when the app is to quit.
        public bool Run(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
            switch (words[0].ToLowerInvariant())
            {
                case "wait":
                    Wait(Number(words, 1));
                    break;
                case "tap":
                    Input.HostPress(ScreenPoint(words));
                    Input.HostRelease();
                    Wait(0.05f);
                    break;
                case "press":
                    Input.HostPress(ScreenPoint(words));
                    Wait(0.05f);
                    break;
                case "drag":
                    Input.HostMove(ScreenPoint(words));
                    Wait(0.05f);
                    break;
                case "release":
                    Input.HostRelease();
                    Wait(0.05f);
                    break;
                case "click":
                    Report(UIHost.Click(UIHost.Find(arg), out string why), "click " + arg, why);
                    Wait(0.05f);
                    break;
                case "choose":
                    Report(UIHost.Choose(UIHost.Find(words[1]), (int)Number(words, 2), out why), "choose " + arg, why);
                    Wait(0.05f);
                    break;
                case "type":
                    Report(UIHost.Type(UIHost.Find(words[1]), string.Join(" ", words.Skip(2)), out why), "type " + arg, why);
                    Wait(0.05f);
                    break;
                case "key":
                    Input.HostKey(Key(words[1]));
                    Wait(0.05f);
                    break;
                case "leave":
                    EngineHost.Broadcast("OnApplicationFocus", false);
                    EngineHost.Broadcast("OnApplicationPause", true);
                    Wait(0.05f);
                    break;
                case "return":
                    EngineHost.Broadcast("OnApplicationPause", false);
                    EngineHost.Broadcast("OnApplicationFocus", true);
                    Wait(0.05f);
                    break;
                case "closevideo":
                    AndroidHost.CloseNextVideoEarly = true;
                    break;
                case "screen":
                    EngineHost.Output(Screen());
                    break;
                case "restart":
                    Restart();
                    break;
                case "quit":
                    EngineHost.Broadcast("OnApplicationQuit", null);
                    Quit = true;
                    break;
                default:
                    EngineHost.Output("unknown command: " + words[0] + "\n" + Commands);
                    break;
            }
            if (EngineHost.QuitRequested)
            {
                Quit = true;
            }
            return !Quit;
        }

        // The display's stand-in: the game state, each active UI object and the channel SDK.
        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            screen.AppendLine("== screen at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s ==");
            if (GameManager.gameManager != null && MainValues.mainValues != null)
            {
                MainValues values = MainValues.mainValues;
                GameManager manager = GameManager.gameManager.GetComponent<GameManager>();
                screen.AppendLine("state " + manager.GameState
                    + " | level " + (values.MainLevel + 1) + " | coins " + values.Coins + " | keys " + values.Keys
                    + " | stage " + values.StageLevel + " | world " + values.WorldId);
                Player player = manager.GetPlayer.GetComponent<Player>();
                GameObject gun = Builder.Get<GameObject>(player, "leftCannon");
                screen.AppendLine("player: gun " + (gun != null ? gun.name.Replace(" left(Clone)", "") : "none")
                    + " | rocket " + (player.GetBullet() != null ? player.GetBullet().name : "none"));

                // The play field: the people and props that a rocket acts on (not the ground tiles),
                // and the drone, each with the viewport point where a tap straight after this print
                // hits it, or what stands in the way there.
                DronePowerUp drone = Builder.Get<GameObject>(manager, "dronePowerUp").GetComponent<DronePowerUp>();
                foreach (MonoBehaviour script in manager.GetEnvContainer.GetComponentsInChildren<MonoBehaviour>().Append(drone))
                {
                    FieldInfo alive = script.GetType().GetField("isAlive", BindingFlags.Instance | BindingFlags.NonPublic);
                    bool prop = script is IBulletHit || script is Barrel || script is DronePowerUp || script.GetType().GetMethod("HitByRocket") != null;
                    if ((alive == null && !prop) || script is FloorCube)
                    {
                        continue;
                    }
                    Collider body = script.GetComponentsInChildren<Collider>().FirstOrDefault(c => c.enabled);
                    Renderer look = script.GetComponentInChildren<Renderer>();
                    string state = alive != null ? ((bool)alive.GetValue(script) ? "alive" : "dead")
                        : script.isActiveAndEnabled && body != null && (look == null || look.enabled) ? "standing" : "gone";
                    Vector3 v = body != null ? Camera.main.WorldToViewportPoint(body.bounds.center) : Vector3.back;
                    string point = "out of view";
                    if (v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1)
                    {
                        point = string.Format(CultureInfo.InvariantCulture, "tap {0:0.000} {1:0.000}", v.x, v.y);
                        if (Physics.Raycast(Camera.main.ViewportPointToRay(v), out RaycastHit hit)
                            && !hit.transform.IsChildOf(script.transform) && !script.transform.IsChildOf(hit.transform))
                        {
                            point += " behind " + hit.transform.name;
                        }
                    }
                    screen.AppendLine("field: " + script.name + " (" + script.GetType().Name + ") " + state + " | " + point);
                }
            }
            screen.AppendLine("sdk: " + AndroidHost.Describe());
            foreach (string line in UIHost.Describe())
            {
                screen.AppendLine(line);
            }
            return screen.ToString().TrimEnd();
        }

        void Report(bool done, string what, string why)
        {
            if (!done)
            {
                EngineHost.Output("cannot " + what + ": " + why);
            }
        }

        static float Number(string[] words, int index)
        {
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }

        static Vector3 ScreenPoint(string[] words)
        {
            return new Vector3(Number(words, 1) * UnityEngine.Screen.width, Number(words, 2) * UnityEngine.Screen.height, 0);
        }

        static KeyCode Key(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "back":
                case "escape":
                    return KeyCode.Escape;
                case "left":
                    return KeyCode.LeftArrow;
                case "right":
                    return KeyCode.RightArrow;
                case "up":
                    return KeyCode.UpArrow;
                case "down":
                    return KeyCode.DownArrow;
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        // The game's static fields as a new process has them: taken once before the first start,
        // put back at every start. Collections start empty again.
        static void ResetStatics()
        {
            Type[] types = typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToArray();
            if (statics == null)
            {
                statics = new Dictionary<FieldInfo, object>();
                foreach (Type type in types)
                {
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly)
                        {
                            statics[field] = field.GetValue(null);
                        }
                    }
                }
                return;
            }
            foreach (KeyValuePair<FieldInfo, object> entry in statics)
            {
                object value = entry.Value;
                if (value is ICollection && value.GetType().GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(value.GetType());
                }
                entry.Key.SetValue(null, value);
            }
        }
    }
}
