// The game's canvas: the lobby and in-game HUD, the windows and their buttons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// Entries come in pairs, a field name followed by its value, in the order the builders
        /// call Field; names and values share one list, so it holds strings, GameObjects, Text
        /// components and sprite arrays alike.
        /// </summary>
        static readonly List<object> uiFields = new List<object>();
        static readonly List<object> creativeFields = new List<object>();
        static OptionsUI options;
        static GameObject rateUs;
        static GameObject newYearPrize;
        static GameObject dronePowerUp;
        static GameObject adsButton;
        static GameObject optionsButton;

        /// <summary>
        /// Appends the name and then the value, keeping each pair adjacent; nothing checks for
        /// repeats, so recording one name twice leaves two pairs.
        /// </summary>
        static void Field(string field, object value)
        {
            uiFields.Add(field);
            uiFields.Add(value);
        }

        static void BuildCanvas()
        {
            // Both lists are emptied first, so calling BuildCanvas again does not leave the
            // previous build's pairs ahead of the new ones.
            uiFields.Clear();
            creativeFields.Clear();
            canvas.Add<MatchCanvas>();
            GameObject loading = Canvas("Canvas_Loading", 10);
            Panel("Loading", loading);

            // BuildHud must come before BuildVictory: it assigns coinCollectPoint, which
            // BuildVictory passes to VictoryUI, so reversing them would hand over whatever value
            // it held before this build.
            BuildHud();
            BuildOptions();
            BuildShop();
            BuildUpgrades();
            BuildVictory();
            BuildDefeat();
            BuildChestBox();
            BuildDaily();
            BuildDailyReward();
            BuildRandomPrize();
            BuildPowerUp();
            BuildRateUs();
            BuildFreeNoAds();
            BuildDevMenu();
            BuildCreative();

            moneyLayer = Ui("Money layer", canvas, 0, 0, 1, 1);
            Field("moneyLayer", moneyLayer);
            newYearPrize = Obj("New year prize", canvas).Hidden();
            BuildDrone();
        }

        /// <summary>
        /// Windows get Fade, so Fade.SetActiveState can show and hide them with a fade, and an
        /// Animator; panels made with Panel directly, such as Loading and Game over, get neither.
        /// </summary>
        static GameObject Window(string name)
        {
            GameObject window = Panel(name, canvas);
            window.Add<Fade>();
            window.Add<Animator>();
            return window;
        }

        /// <summary>
        /// Only a marker object; BuildVictory adds ShopItemRotate to it and passes it to VictoryUI
        /// as shopPreviewPosition.
        /// </summary>
        static GameObject Preview(GameObject parent)
        {
            return Obj("Preview position", parent);
        }

        static void BuildHud()
        {
            GameObject topHalf = Ui("Top half", canvas, 0, 0.8f, 1, 1);
            Field("topHalf", topHalf);
            Field("lvlText", Label(topHalf, "Level text", "", 0.35f, 0.6f, 0.65f, 0.9f).gameObject);

            GameObject coinsBar = Ui("Coins bar", topHalf, 0.7f, 0.6f, 0.98f, 0.9f);
            coinsText = Label(coinsBar, "Coins", "0", 0, 0, 1, 1).gameObject;
            coinCollectPoint = Ui("Coin collect point", coinsBar);
            Field("coinsText", coinsText);
            Field("coinCollectPoint", coinCollectPoint);

            GameObject keyBar = Ui("Key bar", topHalf, 0.02f, 0.6f, 0.3f, 0.9f);
            List<object> keys = new List<object>();
            List<object> glows = new List<object>();
            // Key i+1 and its glow sit at index i of keyPos and keyGlow, so the two arrays keep
            // the same length and order; every glow starts hidden.
            for (int i = 0; i < 3; i++)
            {
                keys.Add(Image(keyBar, "Key " + (i + 1)));
                glows.Add(Image(keyBar, "Key glow " + (i + 1)).Hidden());
            }
            Sprite keyOff = Assets.BlankSprite("key off");
            keyBar.Add<KeyBar>("gameManagerObject", gameManagerObject, "keyPos", keys.ToArray(), "keyGlow", glows.ToArray(),
                "keyOn", Assets.BlankSprite("key on"), "keyOff", keyOff);
            Field("keyBar", keyBar);

            GameObject levelBar = Ui("Level bar", topHalf, 0.25f, 0.3f, 0.75f, 0.55f);
            List<object> points = new List<object>();
            for (int i = 0; i < 6; i++)
            {
                points.Add(Image(levelBar, "Point " + (i + 1)));
            }
            // LevelBar gets the six points in creation order, Point 1 first, along with four
            // sprites named for won, current, next and boss levels.
            levelBar.Add<LevelBar>("points", points.ToArray(), "winLevel", Assets.BlankSprite("won"), "currentLevel", Assets.BlankSprite("current"),
                "nextLevel", Assets.BlankSprite("next"), "bossLevel", Assets.BlankSprite("boss"));
            Field("levelBar", levelBar);

            GameObject tutor = Label(canvas, "Tutor", "点击屏幕射击", 0.3f, 0.3f, 0.7f, 0.35f).gameObject.Hidden();
            Field("tutor", tutor);
            Field("prGood", Label(canvas, "Spare the hostages", "不要伤害人质", 0.3f, 0.25f, 0.7f, 0.3f).gameObject.Hidden());
            GameObject no = Image(canvas, "No").Hidden();
            no.GetComponent<Image>().sprite = Assets.BlankSprite("no");
            Field("noImage", no);
            GameObject super = Image(canvas, "Super").Hidden();
            super.GetComponent<Image>().sprite = Assets.BlankSprite("super");
            Field("superImage", super);

            // The lambda reaches UIManager only when the button is pressed, so building the canvas
            // does not call it.
            Field("shopButton", Button(canvas, "Shop button", () => UIManager.OpenShop(), 0.02f, 0.02f, 0.22f, 0.09f).Hidden());
            // The lobby shows it while no-ads is not owned; its image shows once the store is ready.
            // A press asks the store, and only a completed purchase grants no-ads.
            adsButton = Button(canvas, "ADS_Button", null, 0.78f, 0.02f, 0.98f, 0.09f).Hidden();
            adsButton.GetComponent<Image>().enabled = false;
            // Purchase is added first so the listener can capture it; the listener ignores the
            // product it is given and calls BoughtNoAds on every completed purchase this button
            // reports for NoAdsProduct.
            Purchase purchase = adsButton.Add<Purchase>();
            adsButton.Add<UnityEngine.Purchasing.IAPButton>("productId", NoAdsProduct).onPurchaseComplete.AddListener(product => purchase.BoughtNoAds());
            Field("adsButton", adsButton);
            // Made with no callback: the click handler is added once FreeKeysButton exists, and it
            // fetches that component at click time.
            GameObject freeKeys = Button(canvas, "Free keys button", null, 0.78f, 0.1f, 0.98f, 0.17f).Hidden();
            freeKeys.Add<FreeKeysButton>();
            freeKeys.GetComponent<Button>().onClick.AddListener(() => freeKeys.GetComponent<FreeKeysButton>().ShowAd());
            Field("freeKeyButton", freeKeys);
            GameObject dailyButton = Button(canvas, "Daily button", () => UIManager.ShowDaily(), 0.02f, 0.1f, 0.22f, 0.17f).Hidden();
            // A hidden child of the daily button, not recorded with Field.
            Image(dailyButton, "ATTENTION_Daily").Hidden();
            Field("dailyButton", dailyButton);
            GameObject loadingIco = Image(canvas, "Loading icon").Hidden();
            loadingIco.GetComponent<Image>().sprite = Assets.BlankSprite("loading");
            Field("loadingIco", loadingIco);
            Field("devMenuBG", Image(canvas, "Dev menu background").Hidden());
            Field("gunLeft", Obj("Gun left", canvas));
            Field("gunRight", Obj("Gun right", canvas));
            Field("coinClaimStartPosition", Ui("Coin claim start", canvas));
            // This is the canvas's own last-money label; BuildVictory makes another one under the
            // victory window and gives that one to VictoryUI.
            Field("lastMoney", Label(canvas, "Last money", "", 0.4f, 0.4f, 0.6f, 0.45f).gameObject.Hidden());
        }
    }
}
