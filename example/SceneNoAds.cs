// The free no-ads panel, its button and the widget that grants no-ads; the store's no-ads product;
// the channel SDK's ad and channel objects on the windows; reminders and the Umeng lifecycle.
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        // The store's product that removes the ads (ADS_Button's IAPButton).
        const string NoAdsProduct = "noads";

        static void BuildFreeNoAds()
        {
            // Hidden until the lobby shows it: its OnEnable reads MainValues, which starts later.
            GameObject bonusButton = Button(canvas, "Free no-ads button", null, 0.78f, 0.18f, 0.98f, 0.25f).Hidden();
            GameObject attention = Image(bonusButton, "Attention").Hidden();
            attention.GetComponent<Image>().sprite = Assets.BlankSprite("attention");
            bonusButton.Add<FreeNoAdsButton>("attention", attention);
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
                // The claimed coins fly on a layer above the panel, so they land after it fades.
                "moneyLayer", Ui("Free no-ads money layer", canvas, 0, 0, 1, 1),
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

            BuildStore();
            BuildChannelAds();
            BuildServices();
        }

        // A restored purchase arrives with no button pressed: the store's listener restores no-ads,
        // and Purchase.RestoreNoAds hides the banner through the AppLovin object.
        static void BuildStore()
        {
            GameObject appLovin = Root("AppLovin");
            appLovin.Add<AppLovinMAX>("gameManager", gameManagerObject);
            Purchase purchase = adsButton.GetComponent<Purchase>();
            appLovin.Add<IAPListener>().onPurchaseComplete.AddListener(product => purchase.RestoreNoAds());
        }

        // The channel SDK's parts on the windows: "more games" (OPPO) and the contact line in the
        // options, a banner and a native ad on the defeat screen, an interstitial as the chest room
        // opens. The test channel's rewarded videos answer with the inspector's value.
        static void BuildChannelAds()
        {
            GameObject sdk = GameObject.Find("SDK");
            sdk.Add<SDK>("video", SDK.Video_.Finish);
            Transform options = canvas.transform.Find("Options");
            GameObject moreGames = options.Find("Gengduo").gameObject;
            openGame more = moreGames.Add<openGame>();
            moreGames.Add<Image>();
            moreGames.Add<Button>().onClick.AddListener(() => more.openClick());
            Label(options.gameObject, "Contact", "客服邮箱: service@games.example", 0, -0.2f, 1, 0).gameObject.Add<Contanct>();
            GameObject defeat = canvas.transform.Find("Game over").gameObject;
            defeat.Add<bannerControl>();
            defeat.Add<NavdtionControl>();
            canvas.transform.Find("Chest box").gameObject.Add<InsterControl>();
        }

        // Reminders when the player leaves the app; Umeng hears pause, resume and quit. The Umeng
        // callback sits on the SDK object, which outlives a scene reload until the next SDK replaces
        // it.
        static void BuildServices()
        {
            Root("LocalNotificationManager").Add<LocalNotificationManager>();
            GameObject.Find("SDK").Add<UmengAndroidLifeCycleCallBack>();
        }
    }
}
