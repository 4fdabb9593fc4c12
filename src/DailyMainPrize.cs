/*
 * Drives the daily quest reward panel. SetNumberOfDoneQuests fills a three-step progress bar and
 * previews the legendary gun at the head of LegendaryGunsQueue, or shows money when that queue is
 * empty. Once all three quests are done and today's prize is unclaimed, it offers a rewarded
 * video. A successful video either dequeues and equips that gun or pays three times CoinsForLevel
 * in spawned coins. Both paths set Daily.todayPrizeReceived, save and close the daily panel, and
 * while that flag stays set, later calls show the tomorrow message instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyMainPrize : MonoBehaviour
{
  
    [SerializeField] private GameObject mainProgressBar;
    [SerializeField] private GameObject mainClaimAdButton;
    [SerializeField] private GameObject mainQuestNumberText;

    [SerializeField] private GameObject inProgressLayout;
    [SerializeField] private GameObject claimLayout;
    [SerializeField] private GameObject claimPrizeButton;
    [SerializeField] private GameObject shopPreviewPosition;
    [SerializeField] private GameObject claimPrizeLayout;
    [SerializeField] private GameObject tomorrowText;

    [SerializeField] private GameObject money;

    [SerializeField] private GameObject coinClaimStartPosition;
    [SerializeField] private GameObject coinCollectPoint;
    [SerializeField] private GameObject moneyLayer;

    MainValues mainValues;
    GameManager gameManager;
    
    // Start is called before the first frame update
    void Start()
    {
        // Starts in the in-progress state; SetNumberOfDoneQuests chooses the real layout later.
        tomorrowText.SetActive(false);
        inProgressLayout.SetActive(true);
        claimLayout.SetActive(false);
     
            // Found by object name, so the scene must contain an object called GameManager.
            mainValues  = GameObject.Find("GameManager").GetComponent<MainValues>();
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        
    }



    // Update is called once per frame
    void Update()
    {
       
        
    }

    /// <summary>
    /// Each call first resets to the in-progress layout and rebuilds the preview, then chooses
    /// between the tomorrow text, the prize offer or plain progress.
    /// </summary>
    public void SetNumberOfDoneQuests(int done)
    {
        tomorrowText.SetActive(false);
        claimLayout.SetActive(false);
        inProgressLayout.SetActive(true);
        ShowLegendaryGun();
        mainQuestNumberText.GetComponent<Text>().text = done + "/" + 3;
        // At 33 per quest, three quests would give 99, so that case is forced to 100; percent is a
        // float, so percent/100 gives fills of 0.33, 0.66 or 1.
        float percent = 33 * done;
        if (done == 3)
        {
            percent = 100;
        }
        mainProgressBar.GetComponent<Image>().fillAmount = percent/100;
        // This is checked before the done count, so while the flag is set the claim layout never
        // reappears, even with all three quests done.
        if (Daily.todayPrizeReceived)
        {
            NewGunsTomorrow();
            return;
        }
        if (done == 3)
        {
            ShowMainPrize();
        }
    }

    private void NewGunsTomorrow()
    {
        inProgressLayout.SetActive(false);
        claimLayout.SetActive(false);
        tomorrowText.SetActive(true);
    }

    public void ShowMainPrize()
    {
        inProgressLayout.SetActive(false);
        claimLayout.SetActive(true);

        // The claim button is disabled rather than hidden when no rewarded video is ready.
        if (AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
        {
            claimPrizeButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            claimPrizeButton.GetComponent<Button>().interactable = false;
             
        }
        GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", "DailySkin");
    }

    private void ShowLegendaryGun()
    {
        // Looks up MainValues itself, so the preview does not depend on Start having set the
        // field.
        mainValues = GameObject.Find("GameManager").GetComponent<MainValues>();
        foreach (Transform child in shopPreviewPosition.transform)
        {
            Destroy(child.gameObject);
        }
        shopPreviewPosition.GetComponent<ShopItemRotate>().rotate = true;
           // Peek only shows the next gun; it stays queued until callback dequeues it.
           if (mainValues.LegendaryGunsQueue.Count != 0) {
           money.SetActive(false);
                GameObject shopPreviewGun = Instantiate(
                    mainValues.LegendaryGunsList[mainValues.LegendaryGunsQueue.Peek()].GetComponent<ShopItem>().ShopPreviewItem,
                    shopPreviewPosition.transform);
                if (shopPreviewGun.GetComponent<ItemView>())
                {
                    shopPreviewGun.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.Shop);
                }
          }
           else
           {
               money.SetActive(true);
           }
       
    }

    /// <summary>
    /// A failed video changes nothing and leaves the claim layout in place.
    /// </summary>
    public void callback(bool isSuccess, int value)
    {
        if (isSuccess)
        {
            if (mainValues.LegendaryGunsQueue.Count != 0)
            {
       
                // Clears the active flags on the gun lists, so the granted legendary is the one
                // marked active.
                for (int i = 0; i < mainValues.ClassicGunsList.Count; i++)
                {
                    mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemActive    = false;
                    mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemActive = false;
                }

                for (int i = 0; i < mainValues.LegendaryGunsList.Count; i++)
                {
                    mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemActive = false;
                }

                // Dequeue removes the gun from the queue for good; its id indexes
                // LegendaryGunsList.
                int gunId = mainValues.LegendaryGunsQueue.Dequeue();
                gameManager.GetPlayer.GetComponent<Player>().ChangeGuns(mainValues.LegendaryGunsList[gunId]);
                mainValues.LegendaryGunsList[gunId].GetComponent<ShopItem>().ItemOpen = true;
                mainValues.LegendaryGunsList[gunId].GetComponent<ShopItem>().ItemActive = true;
                
                AnalyticsAndAdsTelbetor.SendEvent("Gun_purchased_L", (gunId + 1).ToString());
                AnalyticsAndAdsTelbetor.SendEvent("Video_quest_reward");
                // The flag is set and saved before the panel closes, so reopening it shows the
                // tomorrow message.
                Daily.todayPrizeReceived = true;
                gameManager.GetComponent<LoadSave>().SaveGame();
                claimPrizeLayout.SetActive(true);
                gameManager.gameObject.GetComponent<UIManager>().CloseDaily();

            }
            else
            {
                // With no legendary left, the reward is three times CoinsForLevel in coins; the
                // claim layout hides at once while the coroutine completes the claim.
                StartCoroutine(ClaimCoroutine(mainValues.CoinsForLevel *3));
                claimLayout.SetActive(false);
            }
        }
    }

    public void ClaimGunAd()
    {
        AReward.ADData data = default(AReward.ADData);
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback = callback;
        SDK.Instance.Video(data);
    }

    IEnumerator ClaimCoroutine(int prizeCoins)
    {
        if (prizeCoins == 0)
        {
            prizeCoins = 1;
        }

        int coinWeight = 10;
        int number     = 0;
        // Coins start at value 10 and double after the sixth. Example: 150 gives six 10-coins
        // leaving 90, then a 20 leaving 70, then a 40 leaving 30; the weight reaches 80, the loop
        // ends and a 30-coin pays the rest, nine coins in all.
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
            money.SetActive(false);
        }

        gameManager.gameObject.GetComponent<UIManager>().UpdateCoinText();
        // The claim is recorded only after the coins are spawned and a one-second pause; then the
        // game is saved and the panel closed.
        yield return new WaitForSeconds(1f);
        Daily.todayPrizeReceived = true;
        gameManager.GetComponent<LoadSave>().SaveGame();
        gameManager.gameObject.GetComponent<UIManager>().CloseDaily();
       
    }

    private void InstantiateCoin(int coinWeight, Vector3 position)
    {
        GameObject moneyCoin =
            (GameObject) Instantiate(Resources.Load("Johnny/UI/Money"), moneyLayer.transform);
        moneyCoin.transform.position                 = position;
        moneyCoin.GetComponent<MoneyMove>().CoinWeight = coinWeight;
        moneyCoin.GetComponent<MoneyMove>().SetGameManager = gameManager.transform.gameObject;
        moneyCoin.GetComponent<MoneyMove>().CollectPoint   = coinCollectPoint;
    }
}
