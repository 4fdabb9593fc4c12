// The shop, its tabs and cells, and the upgrade window.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        static void BuildShop()
        {
            GameObject shop = Window("Shop");
            shop.GetComponent<CanvasGroup>().blocksRaycasts = false;
            ShopUI shopUI = shop.Add<ShopUI>();
            GameObject gunsTab = Button(shop, "Guns tab", () => shopUI.OpenGunsTab(), 0.05f, 0.85f, 0.45f, 0.9f);
            gunsTab.Add<ButtonUI>("buttonOn", Obj("On", gunsTab), "buttonOff", Obj("Off", gunsTab).Hidden());
            GameObject bulletsTab = Button(shop, "Rockets tab", () => shopUI.OpenBulletsTab(), 0.55f, 0.85f, 0.95f, 0.9f);
            bulletsTab.Add<ButtonUI>("buttonOn", Obj("On", bulletsTab).Hidden(), "buttonOff", Obj("Off", bulletsTab));
            List<object> cells = new List<object>();
            GameObject grid = Ui("Cells", shop, 0.05f, 0.3f, 0.95f, 0.6f);
            for (int i = 0; i < 9; i++)
            {
                int id = i;
                GameObject cell = Button(grid, "Cell " + (i + 1), () => shopUI.NewCellSelected(id), (i % 3) / 3f, 0.66f - (i / 3) / 3f, (i % 3 + 1) / 3f, 1 - (i / 3) / 3f);
                Image(cell, "Item");
                Image(cell, "Selected").Hidden();
                cells.Add(cell);
            }
            List<object> dots = new List<object>();
            for (int i = 0; i < 3; i++)
            {
                dots.Add(Image(shop, "Dot " + (i + 1)));
            }
            GameObject adButtons = Ui("Ad buttons", shop, 0.05f, 0.1f, 0.95f, 0.25f);
            GameObject moneyText = Label(shop, "Shop coins", "0", 0.7f, 0.92f, 0.98f, 0.97f).gameObject;
            Set(shopUI,
                "gameManagerObject", gameManagerObject,
                "gunsTab", gunsTab,
                "bulletsTab", bulletsTab,
                "closeButon", Button(shop, "Close", () => UIManager.CloseShop(), 0.85f, 0.95f, 0.98f, 0.99f),
                "cells", cells.ToArray(),
                "tabNameText", Label(shop, "Tab name", "", 0.2f, 0.75f, 0.8f, 0.8f),
                "dotList", dots.ToArray(),
                "adButtons", adButtons,
                "buyButton", Button(adButtons, "Buy", () => shopUI.BuyRandomForMoney(), 0, 0, 0.5f, 1),
                "adButtton", Button(adButtons, "Get by video", () => shopUI.ShowAd(), 0.5f, 0, 1, 1),
                "attentionIcons", new object[] { Image(canvas, "Shop attention").Hidden(), Image(gunsTab, "Attention").Hidden(), Image(bulletsTab, "Attention").Hidden() },
                "unlockAsPlay", Label(shop, "Unlock as you play", "继续游戏解锁", 0.2f, 0.15f, 0.8f, 0.2f).gameObject,
                "shopPreviewPosition", Preview(shop),
                "moneyText", moneyText,
                "gunsPrice", new object[] { 100, 200, 400, 800, 1500, 2500, 4000, 6000 },
                "ammoPrice", new object[] { 100, 200, 400, 800, 1500, 2500, 4000, 6000 },
                "lockedCell", Assets.BlankSprite("locked"),
                "selectedCell", Image(shop, "Selected cell").Hidden());
            Field("shop", shop);
            Field("coinsTextInShop", moneyText);
            shop.Add<SwipeInput>();
        }

        static void BuildUpgrades()
        {
            GameObject window = Ui("Upgrade window", canvas, 0.25f, 0.02f, 0.75f, 0.17f).Hidden();
            UpgradeButtonsUI upgrades = window.Add<UpgradeButtonsUI>();
            GameObject money = Ui("Money row", window, 0, 0, 0.5f, 1);
            GameObject power = Ui("Power row", window, 0.5f, 0, 1, 1);
            Set(upgrades,
                "moneyLayer", money,
                "powerLayer", power,
                "moneyUpgradePriceText", Label(money, "Price", "", 0, 0, 1, 0.3f).gameObject,
                "powerUpgradePriceText", Label(power, "Price", "", 0, 0, 1, 0.3f).gameObject,
                "moneyPercentText", Label(money, "Percent", "", 0, 0.7f, 1, 1).gameObject,
                "powerPercentText", Label(power, "Percent", "", 0, 0.7f, 1, 1).gameObject,
                "moneyBuyButton", Button(money, "Buy money", () => upgrades.BuyMoneyIncrement(), 0, 0.3f, 1, 0.7f),
                "moneyAdButton", Button(money, "Money by video", () => upgrades.ShowAdMoneyIncrement(), 0, 0.3f, 1, 0.7f).Hidden(),
                "powerBuyButton", Button(power, "Buy power", () => upgrades.BuyPowerIncrement(), 0, 0.3f, 1, 0.7f),
                "powerAdButton", Button(power, "Power by video", () => upgrades.ShowAdPowerIncrement(), 0, 0.3f, 1, 0.7f).Hidden());
            Field("upgradeWindow", window);
        }
    }
}
