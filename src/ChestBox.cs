/*
 * Runs a key-based chest-opening round. Each click spends one key, disables that box and, after a
 * short delay, either pays out a random share of the level's coins as flying coin objects or
 * reveals the epic bullet at the head of MainValues.EpicBulletsQueue. GetNewPrize must run before
 * any box is clicked, because it picks the winning box and sets the win and noPrize flags that
 * OpenChestBox and CloseChest read. When keys run out, a rewarded video can refill them, at most
 * twice per enable. ClaimPrize takes the won item off the queue, while CloseChest without a win
 * rotates it to the back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChestBox : MonoBehaviour
{
    [SerializeField] private GameObject gameManagerObject;

    /// <summary>
    /// Key icons in display order; UpdateKeys turns on the first Keys of them and hides the rest.
    /// </summary>
    [SerializeField] private List<GameObject> keyPos = new List<GameObject>();
    /// <summary>
    /// A box's index in this list is the id passed to BoxClick and OpenChestBox and compared with
    /// prizeBoxId.
    /// </summary>
    [SerializeField] private List<GameObject> boxes = new List<GameObject>();
    [SerializeField] private GameObject       adButton;
    [SerializeField] private GameObject       keysBarChestBox;


    [SerializeField] private GameObject prizeIconPlace;


    [SerializeField] private GameObject moneyLayer;
    [SerializeField] private GameObject coinCollectPoint;
    [SerializeField] private GameObject mainPrizeLayer;
    [SerializeField] private GameObject shopPreviewPosition;
    [SerializeField] private GameObject defaultPrizeMoney;
    [SerializeField] private GameObject closeButton;

    private MainValues  mainValues;
    private GameManager gameManager;

    /// <summary>
    /// prizeBoxId holds the index of the box hiding the epic prize for the current round.
    /// </summary>
    private int     prizeBoxId, prizeId;
    /// <summary>
    /// Set once the prize box is opened; it stops CloseChest from rotating the queue.
    /// </summary>
    private bool    win;
    /// <summary>
    /// Set when the epic queue was empty, so every box pays coins and CloseChest leaves the queue
    /// alone.
    /// </summary>
    private bool    noPrize;
    /// <summary>
    /// Incremented only while FirstChestBox is set, and it is never reset here.
    /// </summary>
    private int     countOpenBoxes;
    /// <summary>
    /// Ad refills taken since the last OnEnable; BoxClick allows at most two.
    /// </summary>
    private int     adsUsed;

    private void Start()
    {
        mainValues  = gameManagerObject.GetComponent<MainValues>();
        gameManager = gameManagerObject.GetComponent<GameManager>();
        UpdateKeys();
    }

    private void OnEnable()
    {
        // Resetting here gives each showing of the chest screen a fresh allowance of two ad
        // refills.
        adsUsed = 0;
    }

    public void UpdateKeys()
    {
        int keys      = mainValues.Keys;
        int shownKeys = 0;
        // Example: with Keys 2 and three icons, icons 0 and 1 show and icon 2 hides; if Keys
        // exceeds the icon count, every icon shows.
        for (int i = 0; i < keyPos.Count; i++)
        {
            if (shownKeys < keys)
            {
                keyPos[i].SetActive(true);
                shownKeys++;
            }
            else
            {
                keyPos[i].SetActive(false);
            }
        }

        // The close button is shown only when no keys are left.
        if (keys == 0)
        {
            closeButton.SetActive(true);
        }
        else
        {
            closeButton.SetActive(false);
        }
    }

    /// <summary>
    /// Makes every box clickable again and swaps the ad button back for the key bar, ready for a
    /// fresh round.
    /// </summary>
    public void ActivateAllBoxes()
    {
        for (int i = 0; i < boxes.Count; i++)
        {
       boxes[i].GetComponent<Button>().interactable = true; 
        }
    
        keysBarChestBox.SetActive(true);
        adButton.SetActive(false);
    }

    public void GetNewPrize()
    {
        win = false;
        noPrize = false;
        // Peek leaves the item queued; only ClaimPrize removes it, and CloseChest may rotate it.
        if (mainValues.EpicBulletsQueue.Count != 0)
        {
            defaultPrizeMoney.SetActive(false);
            prizeIconPlace.GetComponent<Image>().enabled =true;
            prizeIconPlace.GetComponent<Image>().sprite = mainValues.EpicBulletsList[mainValues.EpicBulletsQueue.Peek()].GetComponent<ShopItem>().ItemImage;
            // Integer Range excludes the upper bound, so the winning box is one of ids 0 to 7.
            prizeBoxId = UnityEngine.Random.Range(0, 8);
        }
        else
        {
            defaultPrizeMoney.SetActive(true);
            
            // With nothing to win, OpenChestBox pays coins for every box, whatever prizeBoxId
            // holds.
            noPrize = true;
        }
    }

    public void CloseChest()
    {
        // If a prize was on offer but not found, the head item moves to the tail, so the next
        // round offers the next queued epic bullet.
        if (!win && !noPrize)
        {
            int index = mainValues.EpicBulletsQueue.Dequeue();
            mainValues.EpicBulletsQueue.Enqueue(index);
        }
    }

    public void BoxClick(int id)
    {
        // Without keys the click does nothing: no key is spent and no box opens.
        if (mainValues.Keys == 0)
        {
            return;
        }

        Daily.BoxOpen();
        mainValues.Keys--;
        UpdateKeys();
        // The key is spent and the button disabled before the reveal coroutine starts, so the same
        // box cannot be opened twice.
        boxes[id].GetComponent<Animator>().Play("Unlock_box", 0, 0);
        boxes [id].GetComponent<Button>().interactable = false;
        StartCoroutine(OpenChestBox(id));
        // Keys is read after the decrement, so the ad offer appears right after the last key is
        // used, and only while fewer than two refills have been taken.
        if (mainValues.Keys == 0 && adsUsed < 2)
        {
            ShowAdButton();
        }
    }

    private void ShowAdButton()
    {
        keysBarChestBox.SetActive(false);
        adButton.SetActive(true);
        // The ad button stays visible but greyed out when no rewarded video is ready.
        if (AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
        {
            adButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            adButton.GetComponent<Button>().interactable = false;
        }

        GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", "KeyMore");

    }
    /// <summary>
    /// Receives the ad result from SDK.Instance.Video via ShowAd; the loading icon is cleared
    /// whether or not the ad succeeded.
    /// </summary>
    public void callback(bool isSuccess, int value)
    {
        if (isSuccess)
        {
            GetNewKeys();
            AnalyticsAndAdsTelbetor.SendEvent("Video__chestroom_keys");
            adsUsed++;
            
        }
        mainValues.GetComponent<UIManager>().LoadingIcon(adButton.transform, false);
    }

    public void ShowAd()
    {
          mainValues.GetComponent<UIManager>().LoadingIcon(adButton.transform, true);
        AReward.ADData data = default(AReward.ADData);
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback = callback;
        SDK.Instance.Video(data); 
    }
    

    private void GetNewKeys()
    {
        keysBarChestBox.SetActive(true);
        adButton.SetActive(false);
        // A refill sets the count to three rather than adding to it, and UpdateKeys then hides the
        // close button.
        mainValues.Keys = 3;
        UpdateKeys();
    }

    IEnumerator ClaimCoroutine(int prizeCoins, GameObject coinClaimStartPosition)
    {
        // A zero reward is raised to one, so at least one coin is spawned.
        if (prizeCoins == 0)
        {
            prizeCoins = 1;
        }

        int coinWeight = 10;
        int number     = 0;
        // Spawns coins of value coinWeight 0.07 s apart, and after the sixth coin the weight
        // doubles each step. Example: 75 gives six 10-coins, leaving 15; the weight then becomes
        // 20, the loop stops, and a single 15-coin pays the remainder, seven coins in all.
        while (prizeCoins >= coinWeight)
        {
            if (prizeCoins - coinWeight >= 0)
            {
                InstantiateCoin(coinWeight, coinClaimStartPosition.transform.position);
                prizeCoins -= coinWeight;
            }

            number++;
            if (number > 5)
            {
                coinWeight *= 2;
            }

            yield return new WaitForSeconds(0.07f);
        }

        if (prizeCoins != 0)
        {
            InstantiateCoin(prizeCoins, coinClaimStartPosition.transform.position);
            Daily.MoneyEarned(prizeCoins);
        }

        gameManager.gameObject.GetComponent<UIManager>().UpdateCoinText();
        yield return new WaitForSeconds(1f);
    }

    private void InstantiateCoin(int coinWeight, Vector3 position)
    {
        // Each coin is a new instance of the Money resource placed under moneyLayer; its MoneyMove
        // gets the coin value, the game manager and the point to fly to.
        GameObject moneyCoin =
            (GameObject) Instantiate(Resources.Load("Johnny/UI/Money"), moneyLayer.transform);
        moneyCoin.transform.position                 = position;
        moneyCoin.GetComponent<MoneyMove>().CoinWeight = coinWeight;
        moneyCoin.GetComponent<MoneyMove>().SetGameManager = gameManager.transform.gameObject;
        moneyCoin.GetComponent<MoneyMove>().CollectPoint   = coinCollectPoint;
    }

    public IEnumerator OpenChestBox(int id)
    {
        // While FirstChestBox is set, prizeBoxId is overwritten with 40, so the first opens pay
        // coins unless the id is 40. The third open makes the clicked box the winner and clears
        // the flag, overriding GetNewPrize's pick.
        if (mainValues.FirstChestBox)
        { 
            prizeBoxId = 40;
            countOpenBoxes++;
            if (countOpenBoxes == 3)
            {
                prizeBoxId = id;
                mainValues.FirstChestBox = false;
            }
        }
        // The result is delayed by 0.2 s after BoxClick starts the unlock animation.
        yield return new WaitForSeconds(0.2f);
        if (id != prizeBoxId ||noPrize )
        {
           
            // Range(1, 4) yields 1, 2 or 3, paying 10%, 30% or 50% of CoinsForLevel, rounded; with
            // CoinsForLevel 100 that is 10, 30 or 50 coins.
            int coinRandom = UnityEngine.Random.Range(1, 4);
            if (coinRandom == 1)
            {
                StartCoroutine(ClaimCoroutine(Mathf.RoundToInt(mainValues.CoinsForLevel* 0.1f), boxes[id]));
            }

            if (coinRandom == 2)
            {
                StartCoroutine(ClaimCoroutine(Mathf.RoundToInt(mainValues.CoinsForLevel *0.3f), boxes[id]));
            }

            if (coinRandom == 3)
            {
                StartCoroutine(ClaimCoroutine(Mathf.RoundToInt(mainValues.CoinsForLevel * 0.5f), boxes[id]));
            }
        }
        else
        {
            win = true;
            mainPrizeLayer.SetActive(true);
            // Earlier previews are destroyed first, so only the current prize model sits under
            // shopPreviewPosition.
            foreach (Transform child in shopPreviewPosition.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject shopPreviewGun =
                Instantiate(mainValues.EpicBulletsList[mainValues.EpicBulletsQueue.Peek()].GetComponent<ShopItem>().ShopPreviewItem,
                    shopPreviewPosition.transform);
            if (shopPreviewGun.GetComponent<ItemView>())
            {
                shopPreviewGun.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.Shop);
            }
        }
        
        // The game is saved after every open, winning or not.
        gameManager.gameObject.GetComponent<LoadSave>().SaveGame();
    }

    public void ClaimPrize()
    {
        // Clears the active flag on existing items, so the newly won bullet is the one marked
        // active.
        for (int i = 0; i < mainValues.ClassicGunsList.Count; i++)
        {
            mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemActive   = false;
            mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemActive = false;
        }

        for (int i = 0; i < mainValues.LegendaryBulletsList.Count; i++)
        {
            mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemActive = false;
        }

        // Dequeue removes the prize for good, unlike CloseChest, which puts it back at the tail;
        // the returned id indexes EpicBulletsList.
        int bulletId = mainValues.EpicBulletsQueue.Dequeue();
        gameManager.GetPlayer.GetComponent<Player>().ChangeBullets(mainValues.EpicBulletsList[bulletId]);
        mainValues.EpicBulletsList[bulletId].GetComponent<ShopItem>().ItemOpen   = true;
        mainValues.EpicBulletsList[bulletId].GetComponent<ShopItem>().ItemActive = true;

        // Analytics receives a one-based item number.
        AnalyticsAndAdsTelbetor.SendEvent("Bullet_purchased_e", (bulletId + 1).ToString());
        mainPrizeLayer.GetComponent<Animator>().Play("Top_prize_out", 0, 0);

        defaultPrizeMoney.SetActive(true);
        prizeIconPlace.GetComponent<Image>().enabled =   false;
        
        gameManager.gameObject.GetComponent<LoadSave>().SaveGame();
        // The power-up window is flagged to show only when no power-up is active.
        if (!PowerUp.IsActive())
        {
            PowerUp.showPowerUpWindow = true;
        }
    }
}
