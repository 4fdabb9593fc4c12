// The game's scene, built in code: every object the scripts find by name or hold in serialized
// fields, with their components and values, and the buttons wired to what the scene calls.
// Art is blank: meshes, sprites, clips and animator controllers are empty placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        // Objects shared by the parts of the scene.
        static GameObject gameManagerObject;
        /// <summary>
        /// These fields are set during Build and read by the later build steps, including the other
        /// parts of this class. Each one must be assigned before any step that uses it runs.
        /// </summary>
        static GameObject canvas;
        static GameObject player;
        static GameObject levelContainer;
        static GameObject envContainer;
        static GameObject mainCamera;
        static GameObject moneyLayer;
        static GameObject coinCollectPoint;
        static GameObject coinsText;

        /// <summary>
        /// Both properties look the component up on each access, so they only work once Build has
        /// added it to gameManagerObject.
        /// </summary>
        static GameManager GameManager => gameManagerObject.GetComponent<GameManager>();
        static UIManager UIManager => gameManagerObject.GetComponent<UIManager>();

        public static void Build()
        {
            // Every object of the scene is created between BeginBuild and EndBuild.
            EngineHost.BeginBuild();

            // The options sit before the GameManager: LoadGame sets their switches at its Start.
            canvas = Canvas("Canvas");
            optionsButton = Button(canvas, "Options button", null, 0.02f, 0.72f, 0.12f, 0.78f);
            // The SDK starts before the GameManager: LoadGame hides the banner of a no-ads save.
            BuildSdk();
            // The GameManager object and its components are created before BuildWorld, because
            // ContainerMovement and LevelManager there are given this object. BuildGameManager
            // calls Add again later for the same types, this time with their field values.
            gameManagerObject = Root("GameManager");
            gameManagerObject.Add<MainValues>();
            gameManagerObject.Add<LoadSave>();
            gameManagerObject.Add<GameManager>();
            gameManagerObject.Add<UIManager>();
            // BuildGameManager reads player, levelContainer, envContainer and mainCamera, which
            // BuildWorld stores, so it must run after it.
            BuildWorld();
            BuildCanvas();
            BuildGameManager();
            EngineHost.EndBuild();
        }

        static void BuildWorld()
        {
            player = Root("Player");
            GameObject rotationCenter = Root("Rotation center");
            // The camera is a child of the player at 10 up and 10 along z. It is pitched down 41°
            // and turned 180°, so it looks back and down toward the player's origin. The
            // "MainCamera" tag is what Camera.main looks for.
            mainCamera = Obj("Main Camera", player, 0, 10, 10).Tagged("MainCamera");
            mainCamera.transform.localRotation = Quaternion.Euler(41, 180, 0);
            mainCamera.Add<Camera>();
            mainCamera.Add<CameraShake>();
            GameObject cameraLookAt = Obj("CameraLookAt", rotationCenter, 0, 0, 0);

            // The guns sit just below the camera's view and go with it (a boss level lowers it).
            GameObject leftPivot = Obj("LeftPivot", mainCamera, -1.2f, -0.3f, 2.1f);
            GameObject rightPivot = Obj("RightPivot", mainCamera, 1.2f, -0.3f, 2.1f);
            GameObject shotPoint = Obj("ShotPoint", leftPivot, 0, 0, 1);
            GameObject shotPointSecond = Obj("ShotPoint", rightPivot, 0, 0, 1);
            GameObject rockets = Root("Rockets");

            // The flat speedChange curve evaluates to 1 at every time from 0 to 1.
            player.Add<Player>(
                "_camera", mainCamera,
                "cameraLookAt", cameraLookAt,
                "shotPoint", shotPoint,
                "shotPointSecond", shotPointSecond,
                "leftPivot", leftPivot,
                "rightPivot", rightPivot,
                "rocketsLayer", rockets,
                "speedChange", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)));
            GameObject colorScheme = Root("BackColorChng");
            player.Add<ContainerMovement>(
                "rotationCenter", rotationCenter,
                "colorChangeObj", colorScheme,
                "gameManager", gameManagerObject);

            levelContainer = Root("Level container");
            envContainer = Root("Environment container");

            GameObject levelManager = Root("Level manager");
            levelManager.Add<LevelManager>(
                "standardLevelsList", Levels.Standard(),
                "bossLevelsList", Levels.Boss(),
                "levelFloorCubePrefab", Levels.FloorCube(),
                "levelContainer", levelContainer);

            // UpdateWorld picks schemes[WorldId % 3] and gives material i the colour colors[i].
            // Each scheme therefore needs one colour per material, in the order Ground, Back. For
            // example, WorldId 4 gives 4 % 3 = 1: Ground turns magenta and Back turns yellow.
            colorScheme.Add<ChangeColorScheme>(
                "materials", new object[] { Assets.BlankMaterial("Ground"), Assets.BlankMaterial("Back") },
                "schemes", new object[] { Scheme(Color.cyan, Color.white), Scheme(Color.magenta, Color.yellow), Scheme(Color.green, Color.gray) });

            GameObject shopCamera = Root("ShopCamera");
            // The shop camera is 100 units up, 5 units behind the shop items, which sit at the
            // same height.
            shopCamera.transform.position = new Vector3(0, 100, -5);
            // Drawn over the main camera: UIManager takes it as Camera.allCameras[1].
            shopCamera.Add<Camera>("depth", 1f);
            shopCamera.Add<PropsMovement>();
            shopItems = Root("ShopItems");
            shopItems.transform.position = new Vector3(0, 100, 0);
            shopItems.Add<ShopItemRotate>();

            Root("UISquareManager").Add<UISquareManager>();
            // Without an EventSystem in the scene, the UI buttons receive no clicks.
            Root("EventSystem").Add<UnityEngine.EventSystems.EventSystem>();
        }

        static void BuildSdk()
        {
            GameObject sdk = Root("SDK");
            GameObject tips = Obj("Tips", sdk);
            Obj("Text", tips).Add<Text>();
            // The banner, native and interstitial objects start hidden.
            sdk.Add<SDK>(
                "tips", tips,
                "banner_", Obj("Banner", sdk).Hidden(),
                "native_", Obj("Native", sdk).Hidden(),
                "inter_", Obj("Inter", sdk).Hidden());
        }

        /// <summary>
        /// The colours keep the order of the arguments, which must match the order of the materials
        /// list.
        /// </summary>
        static ChangeColorScheme.ColorScheme Scheme(params Color[] colors)
        {
            ChangeColorScheme.ColorScheme scheme = new ChangeColorScheme.ColorScheme();
            scheme.colors.AddRange(colors);
            return scheme;
        }

        static void BuildGameManager()
        {
            GameObject salut = Root("Salut");
            salut.Add<ParticleSystem>();

            GameObject audio = Root("AudioManager");
            AudioManager audioManager = audio.Add<AudioManager>(
                "sounds", Sounds("Shoot", "explosion_1", "explosion_2", "Coin", "Click"),
                "gameManager", gameManagerObject);

            // Stages and prizes are six-entry lists, matching the six stage icons of the free
            // no-ads panel. The last prize is 0.
            gameManagerObject.Add<MainValues>(
                "levelsToFillBox", new object[] { 3, 4, 5 },
                "stage", new object[] { 10, 25, 40, 55, 70, 90 },
                "claimPrizeSize", new object[] { 50f, 100f, 150f, 200f, 250f, 0f });
            gameManagerObject.Add<LoadSave>("options", options);
            gameManagerObject.Add<GameManager>(
                "levelContainer", levelContainer,
                "envContainer", envContainer,
                "cameraLookAt", player.GetComponent<Player>() is Player p ? Get<GameObject>(p, "cameraLookAt") : null,
                "_camera", mainCamera,
                "player", player,
                "salut", salut,
                "audioManager", audioManager,
                "rateUs", rateUs,
                "newYearPrize", newYearPrize,
                "dronePowerUp", dronePowerUp,
                "devMenu", true);
            gameManagerObject.Add<UIManager>(uiFields.ToArray());
            gameManagerObject.Add<AnalyticsModule>();
            gameManagerObject.Add<TouchControls>("fireRate", 0.3f);
            gameManagerObject.Add<CreativeFour>(creativeFields.ToArray());
            gameManagerObject.Add<LocalNavMeshBuilder>();
        }

        static object[] Sounds(params string[] names)
        {
            List<object> sounds = new List<object>();
            foreach (string name in names)
            {
                // Each clip has 22050 samples of one channel at 44100 Hz, so it lasts half a
                // second.
                sounds.Add(new Sound { name = name, clip = AudioClip.Create(name, 22050, 1, 44100, false) });
            }
            return sounds.ToArray();
        }
    }
}
