// The shop, its tabs and cells, and the upgrade window.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        // The turntable in front of "ShopCamera" that shows the equipped item (made in BuildWorld).
        static GameObject shopItems;
        /// <summary>
        /// This holds the shop window so that BuildUpgrades can place its own window by the shop's
        /// sibling index, which means BuildShop must run first.
        /// </summary>
        static GameObject shopWindow;

        /// <summary>
        /// Builds the shop window: two tabs, a 3 by 3 cell grid, page dots, buy and video buttons,
        /// and attention icons. Everything goes to ShopUI, and the window and coin label are
        /// registered with Field.
        /// </summary>
        static void BuildShop()
        {
            GameObject shop = Window("Shop");
            shopWindow = shop;
            // With blocksRaycasts off, nothing in the shop takes clicks until the CanvasGroup
            // allows it again.
            shop.GetComponent<CanvasGroup>().blocksRaycasts = false;
            ShopUI shopUI = shop.Add<ShopUI>();
            // The true and false arguments make the Guns tab start in its on look and Rockets in
            // its off look.
            GameObject gunsTab = Tab(shop, "Guns", () => shopUI.OpenGunsTab(), true, 0.05f, 0.45f);
            GameObject bulletsTab = Tab(shop, "Rockets", () => shopUI.OpenBulletsTab(), false, 0.55f, 0.95f);

            List<object> cells = new List<object>();
            GameObject grid = Ui("Cells", shop, 0.05f, 0.3f, 0.95f, 0.7f);
            for (int i = 0; i < 9; i++)
            {
                int id = i;
                // The cells sit at thirds of the grid. Cell 5 (i = 4) spans x 1/3–2/3 and y about
                // 0.327–0.667. Each cell passes its 0-based id to NewCellSelected.
                cells.Add(Button(grid, "Cell " + (i + 1), () => shopUI.NewCellSelected(id), (i % 3) / 3f, 0.66f - (i / 3) / 3f, (i % 3 + 1) / 3f, 1 - (i / 3) / 3f));
            }
            // The selection frame starts over cell 1's rect.
            GameObject selectedCell = Image(grid, "Selected cell", 0, 0.66f, 1 / 3f, 1).Hidden();
            selectedCell.GetComponent<Image>().sprite = Assets.BlankSprite("selected");

            List<object> dots = new List<object>();
            for (int i = 0; i < 3; i++)
            {
                // The dots are 0.02 wide, starting at x 0.44, 0.49 and 0.54.
                dots.Add(Image(shop, "Dot " + (i + 1), 0.44f + i * 0.05f, 0.72f, 0.46f + i * 0.05f, 0.74f));
            }

            GameObject adButtons = Ui("Ad buttons", shop, 0.05f, 0.1f, 0.95f, 0.25f);
            GameObject buyButton = Button(adButtons, "Buy", () => shopUI.BuyRandomForMoney(), 0, 0, 0.5f, 1);
            GameObject priceText = Label(buyButton, "Price", "", 0, 0, 1, 1).gameObject;
            GameObject coinsBar = Ui("Shop coins bar", shop, 0.7f, 0.92f, 0.98f, 0.97f);
            GameObject coinsInShop = Label(coinsBar, "Shop coins", "0", 0, 0, 1, 1).gameObject;

            // The first attention icon sits on the lobby's shop button, the others on the tabs.
            Sprite attention = Assets.BlankSprite("attention");
            GameObject shopButton = canvas.transform.Find("Shop button").gameObject;
            List<object> attentionIcons = new List<object>();
            // The order fixes the indices of attentionIcons: 0 is the shop button, 1 the Guns tab
            // and 2 the Rockets tab.
            foreach (GameObject holder in new[] { shopButton, gunsTab, bulletsTab })
            {
                GameObject icon = Image(holder, "Attention", 0.8f, 0.8f, 1, 1).Hidden();
                icon.GetComponent<Image>().sprite = attention;
                attentionIcons.Add(icon);
            }

            Set(shopUI,
                "gameManagerObject", gameManagerObject,
                "gunsTab", gunsTab,
                "bulletsTab", bulletsTab,
                "closeButon", Button(shop, "Close", () => UIManager.CloseShop(), 0.85f, 0.95f, 0.98f, 0.99f),
                "cells", cells.ToArray(),
                "tabNameText", Label(shop, "Tab name", "", 0.2f, 0.75f, 0.8f, 0.8f),
                "dotList", dots.ToArray(),
                "mainDotColor", new Color(189 / 255f, 158 / 255f, 225 / 255f),
                "secondDotColor", new Color(96 / 255f, 46 / 255f, 194 / 255f),
                "adButtons", adButtons,
                "buyButton", buyButton,
                "adButtton", Button(adButtons, "Get by video", () => shopUI.ShowAd(), 0.5f, 0, 1, 1),
                "attentionIcons", attentionIcons.ToArray(),
                "unlockAsPlay", Label(shop, "Unlock as you play", "继续游戏解锁", 0.2f, 0.15f, 0.8f, 0.2f).gameObject,
                "shopPreviewPosition", shopItems,
                "moneyText", priceText,
                "gunsPrice", new object[] { 100, 200, 400, 800, 1500, 2500, 4000, 6000 },
                "ammoPrice", new object[] { 100, 200, 400, 800, 1500, 2500, 4000, 6000 },
                "lockedCell", Assets.BlankSprite("locked"),
                "selectedCell", selectedCell);
            Field("shop", shop);
            Field("coinsTextInShop", coinsInShop);
            shop.Add<SwipeInput>();
        }

        // A main tab: its "on" and "off" looks are two buttons of the same name, one shown at a time.
        static GameObject Tab(GameObject shop, string name, UnityEngine.Events.UnityAction open, bool on, float xMin, float xMax)
        {
            // Each tab spans y 0.85–0.9 between the given xMin and xMax.
            GameObject tab = Ui(name + " tab", shop, xMin, 0.85f, xMax, 0.9f);
            GameObject buttonOn = Button(tab, name, open, 0, 0, 1, 1);
            Label(buttonOn, "State", "on", 0, 0, 1, 1);
            // Both buttons share a name and the open callback and differ only in their State
            // label. When on is true, the off button is the one switched off.
            GameObject buttonOff = Button(tab, name, open, 0, 0, 1, 1);
            Label(buttonOff, "State", "off", 0, 0, 1, 1);
            (on ? buttonOff : buttonOn).SetActive(false);
            tab.Add<ButtonUI>("buttonOn", buttonOn, "buttonOff", buttonOff);
            return tab;
        }

        /// <summary>
        /// Builds the upgrade window with a money half and a power half, each with a price, a
        /// percent label, a buy button and a hidden video button in the same rect.
        /// </summary>
        static void BuildUpgrades()
        {
            // It stays on in the lobby while the shop is open, so it lies under the shop.
            GameObject window = Ui("Upgrade window", canvas, 0.25f, 0.02f, 0.75f, 0.17f).Hidden();
            // The window takes the shop's sibling index, which pushes the shop one place later, so
            // the shop draws above it.
            window.transform.SetSiblingIndex(shopWindow.transform.GetSiblingIndex());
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
