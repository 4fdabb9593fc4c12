// The rate-us prompt, the options popup and the developer menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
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
            optionsButton.GetComponent<Button>().onClick.AddListener(() => options.OpenCloseOptions());
        }

        static void BuildRateUs()
        {
            rateUs = Window("Rate us").Hidden();
            RateUs rate = rateUs.Add<RateUs>("rateUsText", Label(rateUs, "Question", "", 0.2f, 0.6f, 0.8f, 0.65f));
            Button(rateUs, "Rate", () => rate.Rate(), 0.3f, 0.4f, 0.7f, 0.45f);
            Button(rateUs, "Later", () => rate.Later(), 0.3f, 0.3f, 0.7f, 0.35f);
            Button(rateUs, "Close", () => rate.Close(), 0.85f, 0.9f, 0.98f, 0.95f);
        }

        static void BuildDevMenu()
        {
            GameObject devMenuButton = Button(canvas, "Dev menu button", null, 0.9f, 0.72f, 0.98f, 0.78f).Hidden();
            GameObject menu = Panel("Dev menu", canvas).Hidden();
            DevMenu devMenu = devMenuButton.Add<DevMenu>(
                "devMenuButton", devMenuButton,
                "devMenu", menu,
                "goToLevel", Label(menu, "Level number", "", 0.1f, 0.8f, 0.5f, 0.85f),
                "bg", Image(menu, "Background", 0, 0, 1, 1),
                "maxMenu", Panel("Max menu", menu).Hidden(),
                "hiddenButton", Button(canvas, "Hidden button", null, 0.45f, 0.97f, 0.55f, 1),
                "errorTogle", Ui("Error popup", menu).Add<Toggle>());
            devMenuButton.GetComponent<Button>().onClick.AddListener(() => devMenu.DevMenuClick());
        }
    }
}
