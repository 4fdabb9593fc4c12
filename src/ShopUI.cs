/*
 * Drives a shop screen with two main tabs, guns and bullets, each split into three sub-tabs that
 * swipes or TabChange cycle through. ShowTabItems fills the grid of cells from one of six
 * MainValues lists, chosen by activeTab and subTab. NewCellSelected equips the chosen item: it
 * clears ItemActive across the tab's lists, sets it on that item, respawns the preview under
 * shopPreviewPosition, hands the item to the Player and saves. A coin or rewarded-video roll runs
 * as a coroutine that charges the next price on gunsPrice or ammoPrice and animates the selection
 * frame over closed standard items. It then opens the item the frame stops on. mainValues is
 * fetched in Start, so every tab method depends on Start having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour
{
    /// <summary>
    /// The value picks the guns lists or the bullets lists in each branch below.
    /// </summary>
    enum MainTab
    {
        Guns,
        Bullets
    };
    /// <summary>
    /// Order matters: TabChange steps through these values as ints, and UpdateDots uses the same
    /// int as an index into dotList, so dotList needs at least three entries.
    /// </summary>
    enum SubTabsList
    {
        Standard,
        Special,
        Legendary
    };

    /// <summary>
    /// Object carrying the MainValues, GameManager, UIManager and LoadSave components this shop
    /// calls.
    /// </summary>
    [SerializeField] GameObject gameManagerObject;
    [SerializeField] GameObject gunsTab;
    [SerializeField] GameObject bulletsTab;
    [SerializeField] GameObject closeButon;

    /// <summary>
    /// A cell's index matches the item index in the current list; cells beyond the list length stay
    /// locked.
    /// </summary>
    [SerializeField] List<GameObject> cells = new List<GameObject>(); //Ячейки для предмтов;
    [SerializeField] Text tabNameText;
    [SerializeField] List<GameObject> dotList = new List<GameObject>();
    [SerializeField] GameObject adButtons;
    [SerializeField] GameObject buyButton, adButtton;
    /// <summary>
    /// Index 0 is shown when either roll is affordable, 1 for guns and 2 for bullets, so the list
    /// needs at least three entries.
    /// </summary>
    [SerializeField] List<GameObject> attentionIcons = new List<GameObject>();
    [SerializeField] GameObject unlockAsPlay;
    [SerializeField] GameObject shopPreviewPosition;
    /// <summary>
    /// Titles written to tabNameText, one for each pair of main tab and sub-tab.
    /// </summary>
    string gunsText = "经典枪支";
    string bulletsText = "经典子弹";
    string gunsSpecText = "特殊枪";
    string bulletsSpecText = "特殊子弹";
    string gunsLegendaryText = "传奇枪";
    string bulletsLegendaryText = "传奇子弹";
    /// <summary>
    /// Dot color for the current sub-tab; secondDotColor paints the other dots.
    /// </summary>
    [SerializeField] Color mainDotColor = new Color(189, 158, 225);
    [SerializeField] Color secondDotColor = new Color(96, 46, 194);

    [SerializeField] GameObject moneyText;

    [SerializeField] MainTab activeTab; //0 - гуны, 1 - патроны;
    SubTabsList subTab;

    [Header("Shop price")]
    [SerializeField] List<int> gunsPrice = new List<int>();
    [SerializeField] List<int> ammoPrice = new List<int>();

    [Header("Cell State")]
    [SerializeField] Sprite lockedCell;
    [SerializeField] GameObject selectedCell;

    /// <summary>
    /// Static flag read by Update each frame to turn swipe input on or off; it is set from outside
    /// this class, and cleared while a random roll runs.
    /// </summary>
    public static bool shopOpen;

    private MainValues mainValues;
    private bool blockAdButton;
    /// <summary>
    /// ShowAd sets this; while it is true, UpdatePriceOnButton keeps the ad button
    /// non-interactable.
    /// </summary>
    public bool BlockAdButton { get => blockAdButton; set => blockAdButton = value; }

    /// <summary>
    /// Resets to the standard guns sub-tab with the ad panel shown; of the refresh methods it calls
    /// only UpdateAttentionIcons, leaving cell filling to OpenGunsTab or OpenBulletsTab.
    /// </summary>
    void Start()
    {
        mainValues = gameManagerObject.GetComponent<MainValues>();
        unlockAsPlay.SetActive(false);
        adButtons.SetActive(true);
        activeTab = MainTab.Guns;
        subTab = SubTabsList.Standard;
        UpdateAttentionIcons();
    }
    /// <summary>
    /// Clears the preview anchor and spawns a preview for each gun flagged ItemActive. One pass
    /// checks the classic and epic lists at the same index, with classic taking priority at that
    /// index, and a second pass checks the legendary list. Destroy takes effect at the end of the
    /// frame, so the old previews are still present during the frame in which the new one is
    /// created.
    /// </summary>
    void OpenActiveGunInPreview()
    {
        foreach(Transform child in shopPreviewPosition.transform)
        {
            Destroy(child.gameObject);
        }
        for(int i = 0; i < mainValues.ClassicGunsList.Count; i++)
        {
            if(mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemActive)
            {
                Instantiate(mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);            
            }
            else if (mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemActive)
            {
                Instantiate(mainValues.EpicGunsList[i].GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);
            }
        }
        for(int i = 0; i < mainValues.LegendaryGunsList.Count; i++)
        {
            if (mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemActive)
            {
                Instantiate(mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);
            }
        }
    }
    /// <summary>
    /// Same search as the gun version, but each spawned preview's ItemView is switched to the Shop
    /// view. A legendary bullet flagged doNotRotateInShop also stops the anchor's ShopItemRotate
    /// and zeroes its local rotation; this method never turns rotation back on, and NewCellSelected
    /// does that.
    /// </summary>
    void OpenActiveBulletInPreview()
    {
        foreach (Transform child in shopPreviewPosition.transform)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < mainValues.ClassicBulletsList.Count; i++)
        {
            if (mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemActive)
            {
                GameObject currentBullet = Instantiate(mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);
                currentBullet.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.Shop);
            }
            else if (mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemActive)
            {
                GameObject currentBullet = Instantiate(mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);
                currentBullet.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.Shop);
            }
        }
        for (int i = 0; i < mainValues.LegendaryBulletsList.Count; i++)
        {
            if (mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemActive)
            {
                GameObject currentBullet = Instantiate(mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);
                currentBullet.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.Shop);
                if (mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().doNotRotateInShop)
                {
                    shopPreviewPosition.GetComponent<ShopItemRotate>().rotate = false;
                    shopPreviewPosition.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// Each frame, copies shopOpen into the shared SwipeInput.swipeIsOn, writing only when the two
    /// differ. While the shop is open, a left swipe steps to the next sub-tab and a right swipe to
    /// the previous one. If both flags are set in one frame, the two steps cancel out in subTab.
    /// </summary>
    void Update()
    {
        if(shopOpen)
        {
            if (!SwipeInput.swipeIsOn)
                SwipeInput.swipeIsOn = true;

            if (SwipeInput.swipedLeft)
            {
                TabChange(1);
            }
            if (SwipeInput.swipedRight)
            {
                TabChange(-1);
            }
        }
        else
        {
            if (SwipeInput.swipeIsOn)
                SwipeInput.swipeIsOn = false;
        }
    }

    public void SelfDisable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Highlights the guns tab button, resets to the standard sub-tab and repaints dots and cells,
    /// then rebuilds the preview. ShowTabItems may already spawn a preview through NewCellSelected;
    /// OpenActiveGunInPreview then clears it and respawns the one for the active gun.
    /// </summary>
    public void OpenGunsTab()
    {
        gunsTab.GetComponent<ButtonUI>().ChangeState(true);
        bulletsTab.GetComponent<ButtonUI>().ChangeState(false);
        tabNameText.text = gunsText;
        unlockAsPlay.SetActive(false);
        adButtons.SetActive(true);
        activeTab = MainTab.Guns;
        subTab = SubTabsList.Standard;
        UpdateDots();
        ShowTabItems(activeTab);
        OpenActiveGunInPreview();
    }
    /// <summary>
    /// Bullet counterpart of OpenGunsTab, with the same reset and repaint order.
    /// </summary>
    public void OpenBulletsTab()
    {
        gunsTab.GetComponent<ButtonUI>().ChangeState(false);
        bulletsTab.GetComponent<ButtonUI>().ChangeState(true);
        tabNameText.text = bulletsText;
        unlockAsPlay.SetActive(false);
        adButtons.SetActive(true);
        activeTab = MainTab.Bullets;
        subTab = SubTabsList.Standard;
        UpdateDots();
        ShowTabItems(activeTab);
        OpenActiveBulletInPreview();
    }
    /// <summary>
    /// For example, on Special only dot 1 gets mainDotColor.
    /// </summary>
    void UpdateDots()
    {
        for(int i = 0; i < dotList.Count; i++)
        {
            dotList[i].GetComponent<Image>().color = secondDotColor;
        }
        dotList[(int)subTab].GetComponent<Image>().color = mainDotColor;
    }
    /// <summary>
    /// Moves subTab by tabDirection and wraps around the three sub-tabs. From Legendary (2), +1
    /// gives 3, which is past Length, so it becomes 0; from Standard, -1 gives -1, which becomes 2.
    /// Overflow resets to 0 rather than wrapping by remainder, so +2 from Special also lands on 0.
    /// </summary>
    public void TabChange(int tabDirection)
    {
        int currentTab = (int)subTab;
        currentTab += tabDirection;
        if (System.Enum.GetValues(typeof(SubTabsList)).Length < currentTab + 1)
            currentTab = 0;
        if (currentTab < 0)
            currentTab = System.Enum.GetValues(typeof(SubTabsList)).Length - 1;
        subTab = (SubTabsList)currentTab;

        // Standard shows the buy and ad panel; Special and Legendary show unlockAsPlay instead.
        // The roll coroutine only draws from the classic lists.
        unlockAsPlay.SetActive(false);
        adButtons.SetActive(false);
        if (subTab == SubTabsList.Standard)
            adButtons.SetActive(true);
        else
            unlockAsPlay.SetActive(true);

        // ShowTabItems below writes the same title again when it handles the tab.
        if (activeTab == MainTab.Guns)
        {
            if (subTab == SubTabsList.Standard)
                tabNameText.text = gunsText;
            if (subTab == SubTabsList.Special)
                tabNameText.text = gunsSpecText;
            if (subTab == SubTabsList.Legendary)
                tabNameText.text = gunsLegendaryText;
        }
        if (activeTab == MainTab.Bullets)
        {
            if (subTab == SubTabsList.Standard)
                tabNameText.text = bulletsText;
            if (subTab == SubTabsList.Special)
                tabNameText.text = bulletsSpecText;
            if (subTab == SubTabsList.Legendary)
                tabNameText.text = bulletsLegendaryText;
        }
        ShowTabItems(activeTab);
        UpdateDots();
    }

    /// <summary>
    /// Equips the item at cell id in the current sub-tab's list. It moves the frame, clears the
    /// preview anchor and resets the tab's ItemActive flags, then spawns the chosen preview, passes
    /// the item to the Player through GameManager, flags it active and saves. id indexes both cells
    /// and the list, so it must be below both counts.
    /// </summary>
    public void NewCellSelected(int id)
    {
        selectedCell.SetActive(true);
        selectedCell.transform.position = cells[id].transform.position;

        foreach(Transform child in shopPreviewPosition.transform)
        {
            Destroy(child.gameObject);
        }
        // Flags are cleared before the new one is set, because ShowTabItems and the preview
        // methods treat any set flag as the equipped item.
        if (activeTab == MainTab.Guns)
        {
            for (int i = 0; i < mainValues.ClassicGunsList.Count; i++)
            {
                mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemActive = false;
                mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemActive = false;
            }
            for (int i = 0; i < mainValues.LegendaryGunsList.Count; i++)
            {
                mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemActive = false;
            }
        }
        if (activeTab == MainTab.Bullets)
        {
            for (int i = 0; i < mainValues.ClassicBulletsList.Count; i++)
            {
                mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemActive = false;
                mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemActive = false;
            }
            for (int i = 0; i < mainValues.LegendaryBulletsList.Count; i++)
            {
                mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemActive = false;
            }
        }

        // An empty list stands for no match, and the Count checks below treat that as nothing to
        // equip.
        List<GameObject> currentObj = new List<GameObject>();
        if (activeTab == MainTab.Guns)
        {
            if (subTab == SubTabsList.Standard )
                currentObj = mainValues.ClassicGunsList;
            if (subTab == SubTabsList.Special)
                currentObj = mainValues.EpicGunsList;
            if (subTab == SubTabsList.Legendary)
                currentObj = mainValues.LegendaryGunsList;
        }
        if (activeTab == MainTab.Bullets)
        {
            if (subTab == SubTabsList.Standard)
                currentObj = mainValues.ClassicBulletsList;
            if (subTab == SubTabsList.Special)
                currentObj = mainValues.EpicBulletsList;
            if (subTab == SubTabsList.Legendary)
                currentObj = mainValues.LegendaryBulletsList;
        }

        // The empty check guards the spawn and the rotate check below.
        if (currentObj.Count != 0)
        {
            GameObject shopPreview = Instantiate(currentObj[id].GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);
            // Only bullet previews are switched to the Shop ItemView.
            if (activeTab == MainTab.Guns)
            {
                gameManagerObject.GetComponent<GameManager>().GetPlayer.GetComponent<Player>().ChangeGuns(currentObj[id]);
            }
            if (activeTab == MainTab.Bullets)
            {
                gameManagerObject.GetComponent<GameManager>().GetPlayer.GetComponent<Player>().ChangeBullets(currentObj[id]);
                shopPreview.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.Shop);
            }
            currentObj[id].GetComponent<ShopItem>().ItemActive = true;
        }
        // Any selection turns rotation back on unless the item is flagged doNotRotateInShop, which
        // stops rotation and zeroes the anchor's local rotation. An empty list also re-enables
        // rotation.
        if (currentObj.Count != 0 && currentObj[id].GetComponent<ShopItem>().doNotRotateInShop)
        {
            shopPreviewPosition.GetComponent<ShopItemRotate>().rotate = false;
            shopPreviewPosition.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
            shopPreviewPosition.GetComponent<ShopItemRotate>().rotate = true;

        // Saves on each call, including the reselection that ShowTabItems performs when it finds
        // the active item during a repaint.
        gameManagerObject.GetComponent<LoadSave>().SaveGame();
    }
    /// <summary>
    /// Repaints cells from the current list: open items show their image and are clickable, closed
    /// ones and cells past the list end show the locked sprite. An active open item is reselected
    /// through NewCellSelected, which also re-equips it and saves.
    /// </summary>
    void ShowTabItems(MainTab tabName)
    {
        // The frame stays hidden unless the loop below finds an open item that is flagged active.
        selectedCell.SetActive(false);
        UpdateAttentionIcons();
        List<GameObject> currentObj = new List<GameObject>();
        if (tabName == MainTab.Guns)
        {
            if (subTab == SubTabsList.Standard)
            {
                currentObj = mainValues.ClassicGunsList;
                tabNameText.text = gunsText;
            }
            if(subTab == SubTabsList.Special)
            {
                currentObj = mainValues.EpicGunsList;
                tabNameText.text = gunsSpecText;
            }
            if(subTab == SubTabsList.Legendary)
            {
                currentObj = mainValues.LegendaryGunsList;
                tabNameText.text = gunsLegendaryText;
            }
        }

        if (tabName == MainTab.Bullets)
        {
            if (subTab == SubTabsList.Standard)
            {
                currentObj = mainValues.ClassicBulletsList;
                tabNameText.text = bulletsText;
            }
            if (subTab == SubTabsList.Special)
            {
                currentObj = mainValues.EpicBulletsList;
                tabNameText.text = bulletsSpecText;
            }
            if (subTab == SubTabsList.Legendary)
            {
                currentObj = mainValues.LegendaryBulletsList;
                tabNameText.text = bulletsLegendaryText;
            }
        }

        // An empty list leaves the cells, the price text and the buy button as the last repaint
        // set them.
        if (currentObj.Count != 0)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                // Example: with 5 cells and 3 items where item 1 is closed, cells 0 and 2 show
                // item images, while cells 1, 3 and 4 get the locked sprite and become
                // non-interactable.
                if (i < currentObj.Count && currentObj[i].GetComponent<ShopItem>().ItemOpen)
                {
                    cells[i].GetComponent<Image>().sprite = currentObj[i].GetComponent<ShopItem>().ItemImage;
                    cells[i].GetComponent<Button>().interactable = true;
                    if (currentObj[i].GetComponent<ShopItem>().ItemActive)
                    {
                        selectedCell.SetActive(true);
                        selectedCell.transform.position = cells[i].transform.position;
                        // Calling this re-equips the item, respawns the preview and saves on each
                        // repaint that finds an active item.
                        NewCellSelected(i);
                    }
                }
                else
                {
                    cells[i].GetComponent<Button>().interactable = false;
                    cells[i].GetComponent<Image>().sprite = lockedCell;
                }
            }
            UpdatePriceOnButton();
        }
    }

    /// <summary>
    /// Hides every icon, then shows icons 1 and 0 when Coins cover the next gun roll, and icons 2
    /// and 0 for the next bullet roll. The Count check skips a ladder that is used up: with three
    /// gun prices and LastGunPrice at 3, no gun icon appears.
    /// </summary>
    public void UpdateAttentionIcons()
    {
        for(int i = 0; i < attentionIcons.Count; i++)
        {
            attentionIcons[i].SetActive(false);
        }
        if(gunsPrice.Count > mainValues.LastGunPrice)
            if(mainValues.Coins >= gunsPrice[mainValues.LastGunPrice])
            {
                attentionIcons[1].SetActive(true);
                attentionIcons[0].SetActive(true);
            }
        if(ammoPrice.Count > mainValues.LastBulletPrice)
            if(mainValues.Coins >= ammoPrice[mainValues.LastBulletPrice])
            {
                attentionIcons[2].SetActive(true);
                attentionIcons[0].SetActive(true);
            }
    }

    /// <summary>
    /// Starts a coin roll; affordability is enforced only by UpdatePriceOnButton, which disables
    /// the buy button when the next price exceeds Coins.
    /// </summary>
    public void BuyRandomForMoney()
    {
        StartCoroutine(BuyRandomCoroutine());
    }

    /// <summary>
    /// Charges the next price unless useAd is set, advances the tab's price index and collects the
    /// closed classic items. It cycles the frame over them for one to four seconds, then opens the
    /// item it stopped on, equips it, unlocks the UI and saves. It always draws from the classic
    /// list, whatever subTab is.
    /// </summary>
    IEnumerator BuyRandomCoroutine(bool useAd = false)
    {
        // Tabs, buttons, close and swipes are locked for the whole roll, so the tab and list cannot
        // change mid-run.
        shopOpen = false;
        buyButton.GetComponent<Button>().interactable = false;
        adButtton.GetComponent<Button>().interactable = false;
        bulletsTab.GetComponent<ButtonUI>().IsInteractable(false);
        gunsTab.GetComponent<ButtonUI>().IsInteractable(false);
        closeButon.GetComponent<Button>().interactable = false;

        var gameManager = gameManagerObject.GetComponent<GameManager>();

        // End time of the animation. Example: started at Time.time 10.0 with a draw of 2.5, the
        // cycling runs until 12.5.
        float randomTime = Random.Range(1f, 4f) + Time.time;
        int id = 0;

        // Indices of the items not yet open; each one indexes both the classic list and cells, and
        // the winner is picked from these.
        List<int> closedObj = new List<int>();

        selectedCell.SetActive(true);
        int price = 0;
        if (activeTab == MainTab.Guns)
        {
            if(useAd == false)
            {
                price = gunsPrice[mainValues.LastGunPrice];
                // The price is read before the index advances, so when LastGunPrice starts at 0
                // the first roll costs gunsPrice[0].
                mainValues.Coins -= gunsPrice[mainValues.LastGunPrice];
            }
            // Ad rolls also advance the ladder, which raises the next coin price.
            mainValues.LastGunPrice++;
            for (int i = 0; i < mainValues.ClassicGunsList.Count; i++)
            {
                if (!mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemOpen)
                {
                    closedObj.Add(i);
                }
            }
        }
        if (activeTab == MainTab.Bullets)
        {
            if (useAd == false)
            {
                price = ammoPrice[mainValues.LastBulletPrice];
                mainValues.Coins -= ammoPrice[mainValues.LastBulletPrice];
            }
            mainValues.LastBulletPrice++;
            for (int i = 0; i < mainValues.ClassicBulletsList.Count; i++)
            {
                if (!mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemOpen)
                {
                    closedObj.Add(i);
                }
            }
        }

        adButtton.GetComponent<Button>().interactable = false;
        // The coin text is refreshed before the animation, so the charge shows at once.
        gameManagerObject.GetComponent<UIManager>().UpdateCoinText();
        // id starts at 0 and is incremented before use, so with two or more entries the first
        // highlighted one is closedObj[1]; with a single entry it wraps straight back to 0. Each
        // visible step waits 0.05 s plus a frame, so the winner depends on how many steps fit
        // before randomTime.
        while (Time.time <= randomTime)
        {
            id++;
            if (id >= closedObj.Count)
                id = 0;
            // The ItemOpen recheck skips entries opened since the list was built; such a step
            // waits only one frame.
            if (activeTab == MainTab.Guns && !mainValues.ClassicGunsList[closedObj[id]].GetComponent<ShopItem>().ItemOpen)
            {
                selectedCell.transform.position = cells[closedObj[id]].transform.position;
                yield return new WaitForSeconds(0.05f);
            }
            if (activeTab == MainTab.Bullets && !mainValues.ClassicBulletsList[closedObj[id]].GetComponent<ShopItem>().ItemOpen)
            {
                selectedCell.transform.position = cells[closedObj[id]].transform.position;
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForEndOfFrame();
        }

        // The entry the frame stopped on is opened and its cell gets the item image. The purchase
        // event carries the 1-based cell number, so index 4 reports "5".
        if (activeTab == MainTab.Guns)
        {
            mainValues.ClassicGunsList[closedObj[id]].GetComponent<ShopItem>().ItemOpen = true;
            cells[closedObj[id]].GetComponent<Image>().sprite = mainValues.ClassicGunsList[closedObj[id]].GetComponent<ShopItem>().ItemImage;

            AnalyticsAndAdsTelbetor.SendEvent("Gun_purchased_c", (closedObj[id] + 1).ToString());
            gameManager.GetComponent<AnalyticsModule>().AppsFlyerPurchased(name: mainValues.ClassicGunsList[closedObj[id]].name, value: price.ToString());
        }
        if (activeTab == MainTab.Bullets)
        {
            mainValues.ClassicBulletsList[closedObj[id]].GetComponent<ShopItem>().ItemOpen = true;
            cells[closedObj[id]].GetComponent<Image>().sprite = mainValues.ClassicBulletsList[closedObj[id]].GetComponent<ShopItem>().ItemImage;

            AnalyticsAndAdsTelbetor.SendEvent("Rocket_purchased_c", (closedObj[id] + 1).ToString());
            gameManager.GetComponent<AnalyticsModule>().AppsFlyerPurchased(name: mainValues.ClassicBulletsList[closedObj[id]].name, value: price.ToString());
            // After a bullet roll, the power-up window flag is raised unless a power-up is already
            // active.
            if (!PowerUp.IsActive())
                PowerUp.showPowerUpWindow = true;
        }
        // Makes the new cell clickable before NewCellSelected equips it, then unlocks the tabs,
        // the close button and swipes.
        cells[closedObj[id]].GetComponent<Button>().interactable = true;
        NewCellSelected(closedObj[id]);
        bulletsTab.GetComponent<ButtonUI>().IsInteractable(true);
        gunsTab.GetComponent<ButtonUI>().IsInteractable(true);
        closeButon.GetComponent<Button>().interactable = true;
        shopOpen = true;

        // Icons and buttons are recomputed against the reduced coins and the advanced index;
        // UpdatePriceOnButton also decides again whether the buy and ad buttons disabled at the
        // start become interactable.
        UpdateAttentionIcons();
        UpdatePriceOnButton();
        Daily.ItemPurchased();
        Daily.AttentionCheck();

        gameManagerObject.GetComponent<LoadSave>().SaveGame();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Reads the active tab's next price from its ladder, enables the buy button only if Coins
    /// cover it, and writes the price to moneyText. Example: with ammoPrice {100, 250},
    /// LastBulletPrice 1 and 200 coins, the text reads 250 and the button is disabled. Past the end
    /// of the ladder, the buy button is disabled and the ad panel is hidden; an empty ladder leaves
    /// both alone.
    /// </summary>
    void UpdatePriceOnButton()
    {
        int id = 0;
        List<int> price = new List<int>();
        if (activeTab == MainTab.Guns)
        {
            id = mainValues.LastGunPrice;
            price = gunsPrice;
        }
        if (activeTab == MainTab.Bullets)
        {
            id = mainValues.LastBulletPrice;
            price = ammoPrice;
        }
        if (price.Count != 0)
        {
            if (price.Count > id)
            {
                if (price[id] <= mainValues.Coins)
                    buyButton.GetComponent<Button>().interactable = true;
                else
                    buyButton.GetComponent<Button>().interactable = false;
                moneyText.GetComponent<Text>().text = $"{price[id]}";

                string locationString = "UnlockRandom";
                // Logs an ad impression event for the UnlockRandom spot on each refresh where a
                // price exists.
                GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", locationString, false, "");
            }
            else
            {
                buyButton.GetComponent<Button>().interactable = false;
                adButtons.SetActive(false);
            }
        }

        // Decided apart from the ladder: the ad button is enabled only when a rewarded video is
        // available and BlockAdButton is false.
        if (!AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable() || BlockAdButton)
        {
            adButtton.GetComponent<Button>().interactable = false;
        }
        else
        {
            adButtton.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Result handler that ShowAd passes to the SDK. On success it starts a free roll (useAd true,
    /// so no coins are charged) and logs an event for the current tab; in either case it clears the
    /// loading icon on the ad button.
    /// </summary>
    public void callback(bool isSuccess, int value)
    {
        if (isSuccess)
        {
            StartCoroutine(BuyRandomCoroutine(true));
            if (activeTab == MainTab.Guns)
                AnalyticsAndAdsTelbetor.SendEvent("Video_shop_free_gun");
            if (activeTab == MainTab.Bullets)
                AnalyticsAndAdsTelbetor.SendEvent("Video_shop_free_rocket");
        }
        mainValues.GetComponent<UIManager>().LoadingIcon(adButtton.transform,false);
    }

    /// <summary>
    /// Blocks the ad button, shows a loading icon on it, and requests a video with callback as the
    /// success handler.
    /// </summary>
    public void ShowAd()
    {
        BlockAdButton = true;
        mainValues.GetComponent<UIManager>().LoadingIcon(adButtton.transform, true);
        AReward.ADData data = new AReward.ADData();
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback = callback;
        SDK.Instance.Video(data);
    }
}
