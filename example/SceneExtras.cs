// The rate-us prompt, the free no-ads panel and the developer menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        static void BuildRateUs()
        {
            rateUs = Window("Rate us").Hidden();
            RateUs rate = rateUs.Add<RateUs>("rateUsText", Label(rateUs, "Question", "", 0.2f, 0.6f, 0.8f, 0.65f));
            Button(rateUs, "Rate", () => rate.Rate(), 0.3f, 0.4f, 0.7f, 0.45f);
            Button(rateUs, "Later", () => rate.Later(), 0.3f, 0.3f, 0.7f, 0.35f);
            Button(rateUs, "Close", () => rate.Close(), 0.85f, 0.9f, 0.98f, 0.95f);
        }

        static void BuildFreeNoAds()
        {
            GameObject bonusButton = Button(canvas, "Free no-ads button", null, 0.78f, 0.18f, 0.98f, 0.25f).Hidden();
            bonusButton.Add<FreeNoAdsButton>("attention", Image(bonusButton, "Attention").Hidden());
            GameObject panel = Panel("Free no-ads", canvas).Hidden();
            panel.Add<FadeInOutUI>();
            GameObject widget = Panel("Free no-ads widget", canvas).Hidden();
            widget.Add<FadeInOutUI>();
            FreeNoAdsClaim claim = widget.Add<FreeNoAdsClaim>();
            GameObject moneyIcons = Ui("Money icons", panel, 0.05f, 0.5f, 0.95f, 0.6f);
            GameObject moneyShadow = Ui("Money shadow", panel, 0.05f, 0.5f, 0.95f, 0.6f);
            for (int i = 0; i < 6; i++)
            {
                GameObject icon = Ui("Stage " + (i + 1), moneyIcons, i / 6f, 0, (i + 1) / 6f, 1);
                Label(icon, "Prize", "", 0, 0, 1, 1);
                Ui("Coin start", icon);
                Image(moneyShadow, "Shadow " + (i + 1), i / 6f, 0, (i + 1) / 6f, 1);
            }
            FreeNoAds freeNoAds = panel.Add<FreeNoAds>();
            GameObject progress = Image(panel, "Progress bar", 0.05f, 0.4f, 0.95f, 0.45f);
            Set(freeNoAds,
                "noAdsFreeWidget", widget,
                "countText", Label(panel, "Count", "", 0.3f, 0.7f, 0.7f, 0.75f),
                "progressBar", progress,
                "progressBarTop", Image(progress, "Top", 0, 0, 1, 1),
                "claimButton", Button(panel, "Claim", () => freeNoAds.Claim(), 0.3f, 0.2f, 0.7f, 0.25f),
                "freeNoAdsButton", bonusButton,
                "coinCollectPoint", coinCollectPoint,
                "moneyLayer", Ui("Money layer", panel, 0, 0, 1, 1),
                "mainMoneyBar", coinsText.transform.parent.gameObject,
                "moneyText", Label(panel, "Coins", "", 0.7f, 0.92f, 0.98f, 0.97f),
                "moneyIcons", moneyIcons,
                "moneyShadow", moneyShadow);
            Button(panel, "Close", () => panel.GetComponent<FadeInOutUI>().FadeOut(), 0.85f, 0.9f, 0.98f, 0.95f);
            Set(claim,
                "button", Button(widget, "Claim no ads", () => claim.Claim(), 0.3f, 0.3f, 0.7f, 0.35f),
                "freeNoAdsButton", bonusButton,
                "buyNoAdsButton", adsButton);
            bonusButton.GetComponent<Button>().onClick.AddListener(() => panel.SetActive(true));
            Field("bonusButton", bonusButton);
            Field("bonusWidget", widget);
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
