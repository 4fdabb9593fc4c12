// The rate-us prompt, the options popup, creative mode's aim button and scope, and the developer
// menu with its promo tools and the promo objects in the world.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// Builds the options popup and puts OptionsUI on the existing options button, not on the
        /// popup. The button lambdas read the static options field, which this method's next
        /// statement assigns before any click can run them.
        /// </summary>
        static void BuildOptions()
        {
            GameObject popup = Ui("Options", canvas, 0.02f, 0.5f, 0.4f, 0.72f).Hidden();
            popup.Add<Image>();
            options = optionsButton.Add<OptionsUI>(
                "gameManager", gameManagerObject,
                "options", popup,
                "gengduo", Obj("Gengduo", popup),
                "soundOn", Button(popup, "Sound on", () => options.SetSoundState(false), 0, 0.75f, 1, 1),
                "soundOff", Button(popup, "Sound off", () => options.SetSoundState(true), 0, 0.75f, 1, 1),
                "vibroOn", Button(popup, "Vibration on", () => options.SetVibroState(false), 0, 0.5f, 1, 0.75f),
                "vibroOff", Button(popup, "Vibration off", () => options.SetVibroState(true), 0, 0.5f, 1, 0.75f),
                "restoreIAP", Button(popup, "Restore purchases", null, 0, 0.25f, 1, 0.5f),
                "gdprButton", Button(popup, "Privacy", () => options.OpenGdpr(), 0, 0, 1, 0.25f));
            // Clicking the lobby's options button opens and closes the popup through OptionsUI.
            optionsButton.GetComponent<Button>().onClick.AddListener(() => options.OpenCloseOptions());

            // Each switch saves the game too, so the choice outlasts the session.
            foreach (string name in new[] { "soundOn", "soundOff", "vibroOn", "vibroOff" })
            {
                // Get reads a field back by name from the component just set up. The listener
                // looks up LoadSave on gameManagerObject at each click, not once here.
                Get<GameObject>(options, name).GetComponent<Button>().onClick.AddListener(() => gameManagerObject.GetComponent<LoadSave>().SaveGame());
            }
        }

        static void BuildRateUs()
        {
            // The window is kept in the static rateUs field. Its buttons call the RateUs component
            // directly.
            rateUs = Window("Rate us").Hidden();
            RateUs rate = rateUs.Add<RateUs>("rateUsText", Label(rateUs, "Question", "", 0.2f, 0.6f, 0.8f, 0.65f));
            Button(rateUs, "Rate", () => rate.Rate(), 0.3f, 0.4f, 0.7f, 0.45f);
            Button(rateUs, "Later", () => rate.Later(), 0.3f, 0.3f, 0.7f, 0.35f);
            Button(rateUs, "Close", () => rate.Close(), 0.85f, 0.9f, 0.98f, 0.95f);
        }

        // Creative4's aim button, found by its name under the pointer, and the scope shown while
        // zoomed in. The aim button shows from the first release in Creative4 (ZoomOutScope).
        static void BuildCreative()
        {
            GameObject aimButton = Image(canvas, "AimButton", 0.8f, 0.22f, 0.95f, 0.3f).Hidden();
            Image aim = aimButton.GetComponent<Image>();
            // Setting raycastTarget makes pointer raycasts hit this Image. That is what lets the
            // aim button be found by name under the pointer without being a Button.
            aim.raycastTarget = true;
            aim.sprite = Assets.BlankSprite("aim");
            GameObject scope = Image(canvas, "Scope", 0, 0, 1, 1).Hidden();
            scope.GetComponent<Image>().sprite = Assets.BlankSprite("scope");
            // These pairs are added to creativeFields. Aim sensitivity is 60 normally and halves
            // to 30 while zoomed in.
            creativeFields.AddRange(new object[]
            {
                "zoomSpeed", 60f,
                "aimSensitivity", 60f,
                "aimSensitivityZoomIn", 30f,
                "aimButton", aimButton,
                "scope", scope
            });
        }

        /// <summary>
        /// The promo world is built first. Then come the two canvas buttons, the hidden dev menu
        /// and promo panels, and the DevMenu component that every control calls.
        /// </summary>
        static void BuildDevMenu()
        {
            BuildPromoWorld();
            GameObject devMenuButton = Button(canvas, "Dev menu button", null, 0.9f, 0.72f, 0.98f, 0.78f);
            GameObject hiddenButton = Button(canvas, "Hidden button", null, 0.45f, 0.97f, 0.55f, 1);
            GameObject bg = Image(canvas, "Dev background", 0, 0, 1, 1).Hidden();
            GameObject menu = Ui("Dev menu", canvas, 0.05f, 0.05f, 0.95f, 0.95f).Hidden();
            menu.Add<Image>();
            GameObject maxMenu = Ui("Promo tools", canvas, 0.55f, 0.02f, 1, 0.98f).Hidden();
            maxMenu.Add<Image>();

            // DevMenu is created before the controls so that their lambdas can capture it.
            DevMenu devMenu = Ui("Dev tools", canvas).Add<DevMenu>();
            devMenuButton.GetComponent<Button>().onClick.AddListener(() => devMenu.DevMenuClick());
            hiddenButton.GetComponent<Button>().onClick.AddListener(() => devMenu.HiddenButtonClick());
            // Row 0 is split in two. The level input spans x 0.05–0.45 and the Go button spans
            // 0.55–0.95, both at y 0.92–0.97.
            GameObject levelInput = DevInput(menu, "LevelInput", DevRow(0, 0.05f, 0.45f));
            DevButton(menu, "Go to level", () => devMenu.GoToLevel(), DevRow(0, 0.55f, 0.95f));
            DevButton(menu, "Reset game", () => devMenu.ResetGame(), DevRow(1));
            DevButton(menu, "Open all", () => devMenu.OpenAll(), DevRow(2));
            DevButton(menu, "Reset free no ads", () => devMenu.ResetFreeNoADs(), DevRow(3));
            // The option order sets the indices: Standard is 0 and Creative 4 is 1. The listener
            // ignores the index it gets and passes the Dropdown itself.
            Dropdown gameType = DevDropdown(menu, "GameType", DevRow(4), "Standard", "Creative 4");
            gameType.onValueChanged.AddListener(index => GameManager.ChangeGameType(gameType));
            Toggle errorToggle = DevToggle(menu, "Error popup", DevRow(5));
            errorToggle.onValueChanged.AddListener(on => devMenu.ShowErrorPopUp(errorToggle));
            DevButton(menu, "Promo tools button", () => devMenu.OpenCloseMaxMenu(), DevRow(6));
            DevButton(menu, "Delete save", () => gameManagerObject.GetComponent<LoadSave>().ResetData(), DevRow(7));
            // For row 15 the top is 0.97 − 0.9 = 0.07, so the close button sits at y 0.02–0.07 at
            // the panel's bottom.
            DevButton(menu, "Close menu", () => devMenu.NewMenuClose(), DevRow(15));
            devMenu.gameObject.Add<DevMenu>(
                "devMenuButton", devMenuButton,
                "devMenu", menu,
                "goToLevel", levelInput.GetComponent<InputField>().textComponent,
                "bg", bg,
                "maxMenu", maxMenu,
                "hiddenButton", hiddenButton,
                "errorTogle", errorToggle);

            // Fills the promo panel hidden above. Its Back button calls the same OpenCloseMaxMenu
            // as the dev menu's button.
            BuildPromoTools(maxMenu, devMenu);
        }

        // The promo tools: run at normal speed while the menu stays open, touch blocked.
        static void BuildPromoTools(GameObject maxMenu, DevMenu devMenu)
        {
            // The Player component must already be on player. Every promo listener below calls the
            // instance fetched here.
            Player playerScript = player.GetComponent<Player>();

            // A blank placeholder prefab for each promo object of the dropdown.
            Dropdown promoObject = DevDropdown(maxMenu, "PromoChoice", DevRow(0), "Promo object 1", "Promo object 2");
            // The prefab order matches the dropdown, so choice index 0 is "Promo object 1".
            gameManagerObject.Add<GameManager>("promoObjectsPrefabs", new object[] { Prefab("Promo object 1"), Prefab("Promo object 2") });
            promoObject.onValueChanged.AddListener(index => GameManager.ChangePromoObject(promoObject));
            Toggle spawnPoint = DevToggle(maxMenu, "Show spawn point", DevRow(1));
            spawnPoint.onValueChanged.AddListener(on => GameManager.ShowSpawnPoint(spawnPoint));
            // Enemies read "dontMove" from this toggle's isOn, so it starts on: big ones stand, as
            // they do without it.
            DevToggle(maxMenu, "Big is moving", DevRow(2)).isOn = true;
            DevButton(maxMenu, "Restart promo level", () => GameManager.RestartPromoLevel(), DevRow(3));

            List<object> guns = new List<object>();
            List<object> ammo = new List<object>();
            List<string> gunNames = new List<string>();
            List<string> ammoNames = new List<string>();
            // Each kind gives its names and paths. "Classic" yields "Cannon_classic_1" at
            // ".../Guns/Classic/Cannon_classic_1" and "Rocket_classic_1" under Rockets. The lists
            // keep the order Classic, Epic, Legendary.
            foreach (string kind in new[] { "Classic", "Epic", "Legendary" })
            {
                string gunName = "Cannon_" + kind.ToLowerInvariant() + "_1";
                GameObject gun = (GameObject)Resources.Load("Evvadex/ShopItems/Guns/" + kind + "/" + gunName);
                // The loaded object must be a GameObject with at least two children. A missing
                // path gives null, and gun.transform then throws.
                guns.Add(new Guns { GunsPrefabs = new[] { gun.transform.GetChild(0).gameObject, gun.transform.GetChild(1).gameObject } });
                gunNames.Add(gunName);
                string rocketName = "Rocket_" + kind.ToLowerInvariant() + "_1";
                ammo.Add(Resources.Load("Evvadex/ShopItems/Rockets/" + kind + "/" + rocketName));
                ammoNames.Add(rocketName);
            }
            // The dropdown options are built from gunNames, so each option's index matches the
            // Guns entry at the same position. ammoNames does the same for the ammo list.
            Dropdown gunChoice = DevDropdown(maxMenu, "GunChoice", DevRow(4), gunNames.ToArray());
            gunChoice.onValueChanged.AddListener(index => playerScript.DropdownGunChange(gunChoice));
            Dropdown ammoChoice = DevDropdown(maxMenu, "AmmoChoice", DevRow(5), ammoNames.ToArray());
            ammoChoice.onValueChanged.AddListener(index => playerScript.DropdownAmmoChanged(ammoChoice));
            InputField rocketSpeed = DevInput(maxMenu, "RocketSpeed", DevRow(6)).GetComponent<InputField>();
            rocketSpeed.onEndEdit.AddListener(text => playerScript.InputRocketSpeedOnEditEnd(rocketSpeed));

            Dropdown moveTarget = DevDropdown(maxMenu, "MoveTarget", DevRow(7), "Camera", "Promo point", "Promo object");
            // The eleven actions go two per row. i = 0 is forward on the left of row 8, i = 1 is
            // backward on the right of row 8, and i = 10 is reset on the left of row 13.
            string[] acts = { "forward", "backward", "left", "right", "up", "down", "rotateL", "rotateR", "sizeP", "sizeM", "reset" };
            for (int i = 0; i < acts.Length; i++)
            {
                string act = acts[i];
                // x is 0 for even i and 0.5 for odd i, giving buttons at 0.05–0.45 or 0.55–0.95.
                float x = i % 2 * 0.5f;
                DevButton(maxMenu, "Move " + act, () => playerScript.CameraPosition(act), DevRow(8 + i / 2, x + 0.05f, x + 0.45f));
            }
            // This label sits at y 0.1–0.14, just below row 13, which spans y 0.14–0.19.
            Text cameraPosition = Label(maxMenu, "Camera position", "", 0.05f, 0.1f, 0.95f, 0.14f);
            DevButton(maxMenu, "Back", () => devMenu.OpenCloseMaxMenu(), DevRow(15));

            player.Add<Player>(
                "guns", guns.ToArray(),
                "ammoPrefabs", ammo.ToArray(),
                "selectedControlObj", moveTarget.gameObject,
                "cameraPositionText", cameraPosition);
        }

        // The promo spawn point (its mesh shows it) and the route that moving big enemies walk.
        static void BuildPromoWorld()
        {
            // The spawn point gets an empty Mesh and a disabled MeshRenderer, so it draws nothing
            // as built.
            GameObject spawnPoint = Root("PromoElem");
            spawnPoint.transform.position = new Vector3(0, 0, -4);
            spawnPoint.Add<MeshFilter>("sharedMesh", new Mesh());
            spawnPoint.Add<MeshRenderer>("enabled", false);
            GameObject route = Root("PromoWaypoints");
            // There are three waypoints. Two are level with the spawn point's z of -4, at x -3 and
            // x 3, and the third is 3 units further along -z.
            Obj("Waypoint 1", route, -3, 0, -4);
            Obj("Waypoint 2", route, 3, 0, -4);
            Obj("Waypoint 3", route, 0, 0, -7);
        }

        // A row of the developer panels, top first: xMin, yMin, xMax, yMax.
        static float[] DevRow(int row, float xMin = 0.05f, float xMax = 0.95f)
        {
            // Row 0 gives {xMin, 0.92, xMax, 0.97}. Each row is 0.05 tall with 0.01 between rows,
            // and the rows used run from 0 to 15.
            float top = 0.97f - row * 0.06f;
            return new[] { xMin, top - 0.05f, xMax, top };
        }

        static GameObject DevButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick, float[] at)
        {
            // at is read as xMin, yMin, xMax, yMax and needs at least four entries, as DevRow
            // returns.
            return Button(parent, name, onClick, at[0], at[1], at[2], at[3]);
        }

        static Toggle DevToggle(GameObject parent, string name, float[] at)
        {
            GameObject go = Ui(name, parent, at[0], at[1], at[2], at[3]);
            // The Image gives the toggle's object something to draw and receive clicks on.
            go.Add<Image>();
            return go.Add<Toggle>();
        }

        // Dropdowns and input fields get one-word names: the example's choose and type commands
        // take the name as one word.
        static Dropdown DevDropdown(GameObject parent, string name, float[] at, params string[] choices)
        {
            GameObject go = Ui(name, parent, at[0], at[1], at[2], at[3]);
            go.Add<Image>();
            Dropdown dropdown = go.Add<Dropdown>();
            // The caption Label shows the chosen option. AddOptions appends the choices in order,
            // so the first choice is index 0.
            dropdown.captionText = Label(go, "Label", "", 0, 0, 1, 1);
            dropdown.AddOptions(new List<string>(choices));
            return dropdown;
        }

        static GameObject DevInput(GameObject parent, string name, float[] at)
        {
            GameObject go = Ui(name, parent, at[0], at[1], at[2], at[3]);
            go.Add<Image>();
            // The Label becomes the field's textComponent, which is the Text that displays what is
            // typed.
            go.Add<InputField>().textComponent = Label(go, "Text", "", 0, 0, 1, 1);
            return go;
        }
    }
}
