/*
 * Runs the victory buttons and the prize (fill box) buttons. ShowVicAdButton logs the stage
 * result, sets the hostage reward and starts a countdown that lowers the ad multiplier, while the
 * free claim button waits two seconds. ShowAd sets adClicked, which halts the countdown and keeps
 * the claim button hidden, and requests a rewarded video whose result arrives in callback.
 * ShowPrizeAdButton resets adClicked and previews the queued epic gun or a coin amount. The prize
 * goes out by video through callback2, or as coins through ClaimCoroutine, which spawns coin
 * objects and then hands over to UIManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VictoryUI : MonoBehaviour
{
    [Header ("Buttons victory")]
    [SerializeField]
    private Button victoryClaimButton;
    [SerializeField]
    private Button victoryAdButton;
  
    [Header ("Buttons prize")]
    [SerializeField]
    private Button prizeClaimButton;
    [SerializeField]
    private Button prizeAdButton;

    [Header("Other")]
    [SerializeField]
    private GameManager gameManager;

    [SerializeField]
    private GameObject victoryStage;

    [SerializeField]
    private GameObject shopPreviewPosition;

    [SerializeField]
    private GameObject moneyLayer;

    [SerializeField]
    private GameObject moneyBar;

    [SerializeField]
    private GameObject moneyStartPoint;

    [SerializeField]
    private GameObject coinCollectPoint;

    [SerializeField]
    private GameObject lastMoney;

    [SerializeField]
    private Text goodText;

    public bool adClicked;

    private MainValues mainValues;

    public int claimValue;
    private int goodReward;

    private void Start()
    {
        // The canvas starts fully transparent and stays invisible until its alpha is raised.
        GetComponent<CanvasGroup>().alpha = 0;
        mainValues = gameManager.gameObject.GetComponent<MainValues>();
    }

    private void Update()
    {

    }

    //Отключение всех кнопок
    public void DisableAllButtons()
    {
        victoryAdButton.interactable = false;
        victoryClaimButton.interactable = false;

        prizeAdButton.interactable = false;
        prizeClaimButton.interactable = false;

        victoryClaimButton.gameObject.SetActive(false);
        prizeClaimButton.gameObject.SetActive(false);
    }

    public Button GetClaimButton()
    {
        return victoryClaimButton;
    }

    public void DisableClaimButtonsVictory()
    {
        victoryAdButton.interactable = false;
        victoryClaimButton.interactable = false;
    }

    /// <summary>
    /// Hides the button and, after waitTime, shows and enables it only if no victory ad was started
    /// in the meantime.
    /// </summary>
    private IEnumerator ShowButtonAfter(Button button, float waitTime)
    {
        button.gameObject.SetActive(false);

        yield return new WaitForSeconds(waitTime);

        if (!adClicked)
        {
            button.gameObject.SetActive(true);
            button.interactable = true;
        }
        
    }

    public void ShowVicAdButton()
    {
        goodText.gameObject.SetActive(false);
        //Добавление аналитики
        GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Stage", "finish", "all", false);

        GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Stage", "success", $"{(gameManager.gameObject.GetComponent<MainValues>().MainLevel + 1)}", false);
        GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", "CoinMore", false);
        // A null BossLevel means an ordinary stage, with the multiplier counting from 6 down to 3;
        // otherwise it counts from 10 down to 5. Both branches pay 10 per GoodMan (3 gives 30),
        // show that text only when gameManager.good is set, then clear the flag and pass the
        // reward to GameManager.
        if (gameManager.BossLevel == null)
        {
            victoryAdButton.transform.GetChild(1).GetComponent<Text>().text = $"领取 x6";
            StartCoroutine(ClaimCountDown(6, 3));
            goodText.gameObject.SetActive(gameManager.good);
            goodReward = gameManager.GoodMan * 10;
            goodText.text = $"人质奖励：+{gameManager.GoodMan * 10}";
            gameManager.good = false;
            gameManager.goodReward = goodReward;
        }
        else
        {
            victoryAdButton.transform.GetChild(1).GetComponent<Text>().text = $"领取 x10";
            StartCoroutine(ClaimCountDown(10, 5));
            goodText.gameObject.SetActive(gameManager.good);
            goodReward = gameManager.GoodMan * 10;
            goodText.text = $"人质奖励：+{gameManager.GoodMan * 10}";
            gameManager.good = false;
            gameManager.goodReward = goodReward;
        }

        // The ad button works only while a rewarded video is reported available; the free claim
        // button appears after two seconds.
        if (AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
            victoryAdButton.interactable = true;
        else
            victoryAdButton.interactable = false;
        
        StartCoroutine(ShowButtonAfter(victoryClaimButton, 2f));
    }
 
    /// <summary>
    /// Sets claimValue to startCount and waits 2 s. Each step then pulses the label, lowers the
    /// value by one and waits 0.9 s in all. From 6 to 3 the label shows x5, x4 and x3, stopping
    /// about 4.7 s after the call, and claimValue tracks the label throughout.
    /// </summary>
    private IEnumerator ClaimCountDown(int startCount, int endCount)
    {
        int value = startCount;
        claimValue = value;
        yield return new WaitForSeconds(2f);
        do
        {
            iTween.ScaleTo(victoryAdButton.transform.GetChild(1).gameObject, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.2f, "easetype", "easeInOutQuad"));
            yield return new WaitForSeconds(0.1f);
            // Checked between the pulse and the decrement, so an ad click freezes claimValue at
            // the multiplier then shown.
            if (adClicked)
            {
                iTween.Stop();
                yield break;
            }
            value--;
            victoryAdButton.transform.GetChild(1).GetComponent<Text>().text = $"领取 x{value}";
            claimValue = value;
            yield return new WaitForSeconds(0.1f);
            iTween.ScaleTo(victoryAdButton.transform.GetChild(1).gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easetype", "easeInOutQuad"));
            yield return new WaitForSeconds(0.7f);
            if (value == endCount)
            {
                iTween.Stop();
                yield break;
            }
        } while (!adClicked);
        iTween.Stop();
        yield return new WaitForEndOfFrame();
    }

    public void ShowPrizeAdButton()
    {
        // The prize comes up: the next epic gun, or coins, and its video button.
        ShowFillBoxNewPrize();
        prizeAdButton.gameObject.SetActive(true);
        if (AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
        {
            prizeAdButton.interactable = true;
            GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", "SkinUnlock", false);
        }
        else
            prizeAdButton.interactable = false;

        // Cleared here because ShowAd on the victory buttons may have set it, which would keep
        // ShowButtonAfter from revealing the prize claim button.
        adClicked = false;
        StartCoroutine(ShowButtonAfter(prizeClaimButton, 2f));
    }

    #region ShowAd Claim
    /// <summary>
    /// Result of the victory video. Success sends the event and has UIManager pay the ad money with
    /// goodReward; failure brings back the free claim button so the player can still claim. The
    /// loading icon is removed in both cases.
    /// </summary>
    public void callback(bool isSuccess, int value)
    {
        if (isSuccess)
        {
            AnalyticsAndAdsTelbetor.SendEvent("Video_extra_reward"); 
            gameManager.GetComponent<UIManager>().ClaimAfterAdMoney(goodReward);
        } else
        {
            victoryClaimButton.gameObject.SetActive(true);
            victoryClaimButton.interactable = true;
        }
        mainValues.GetComponent<UIManager>().LoadingIcon(victoryAdButton.transform, false);
    }
    public void ShowAd()
    {
        victoryAdButton.interactable = false;
        victoryClaimButton.interactable = false;
        // Set before the video request, so the countdown stops at its next check and a pending
        // ShowButtonAfter keeps the claim button hidden.
        adClicked = true;
        mainValues.GetComponent<UIManager>().LoadingIcon(victoryAdButton.transform, true);
        AReward.ADData data;
        data = new AReward.ADData();
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback += callback;
        SDK.Instance.Video(data);
    }
    #endregion

    #region ShowAd FillBox
    /// <summary>
    /// Success grants the prize through UIManager; failure re-enables only the claim button and
    /// leaves the ad button disabled.
    /// </summary>
    public void callback2(bool isSuccess, int value)
    {
        if (isSuccess)
        {
            gameManager.GetComponent<UIManager>().ClaimAndGetPrizeFillBox();
            AnalyticsAndAdsTelbetor.SendEvent("Video_fillbox_get");
        } else 
            prizeClaimButton.interactable = true;
    }

    public void ShowAdFillBox()
    {
        prizeAdButton.interactable = false;
        prizeClaimButton.interactable = false;

        AReward.ADData data;
        data = new AReward.ADData();
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback += callback2;
        SDK.Instance.Video(data);
    }
    #endregion

    #region Prize System - FillBox
    /// <summary>
    /// Clears the pedestal; Destroy is deferred to the end of the frame, so the loop over its
    /// children isn't disturbed. A non-empty queue previews the gun at its front, which Peek leaves
    /// in place. An empty queue shows three times CoinsForLevel on the coin bar instead, so 40
    /// gives "+ 120".
    /// </summary>
    public void ShowFillBoxNewPrize()
    {
        //отключение ненужных объектов в сундуке
        foreach (Transform obj in shopPreviewPosition.transform) //shopPreviewPosition - пьедестал для показа найденных предметов
            Destroy(obj.gameObject);

        if (mainValues.EpicGunsQueue.Count != 0) //если в очереди есть предмет, который выбил игрок
        {
            moneyBar.SetActive(false);
            //создание найденного предмета
            GameObject newShopItem = Instantiate(mainValues.EpicGunsList[mainValues.EpicGunsQueue.Peek()].GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);

            shopPreviewPosition.GetComponent<ShopItemRotate>().rotate = true;

            if (newShopItem.GetComponent<ItemView>())
                newShopItem.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.Shop);
        }
        else //Если все найденные предметы уже были показаны, то показываем деньги
        {
            moneyBar.SetActive(true);
            lastMoney.gameObject.SetActive(true);
            moneyBar.transform.GetChild(0).GetComponent<Text>().text = "+ " + (mainValues.CoinsForLevel * 3).ToString();
        }      
    }

    public void GetMoneyFromFillBox()
    {
        //анимация получения денег
        StartCoroutine(ClaimCoroutine(mainValues.CoinsForLevel * 3, moneyStartPoint));
    }

    /// <summary>
    /// Splits the prize into flying coins spawned 0.07 s apart, lowering the bar label as each one
    /// leaves. A prize of 0 is raised to 1, so at least one coin spawns.
    /// </summary>
    private IEnumerator ClaimCoroutine(int prizeCoins, GameObject coinClaimStartPosition)
    {
        if (prizeCoins == 0)
            prizeCoins = 1;

        int coinWeight = 10;
        int number = 0;
        // Coins weigh 10 for the first six spawns, and after that the weight doubles every step.
        // Example 120: six coins of 10 leave 60, a coin of 20 leaves 40, a coin of 40 leaves 0,
        // and the next weight of 80 ends the loop. With 125 the same steps leave 5 for the
        // remainder coin below.
        while (prizeCoins >= coinWeight)
        {
            if (prizeCoins - coinWeight >= 0)
            {
                InstantiateCoin(coinWeight, coinClaimStartPosition.transform.position);
                prizeCoins -= coinWeight;
                moneyBar.transform.GetChild(0).GetComponent<Text>().text = "+ " + prizeCoins.ToString();
                if (prizeCoins >= coinWeight)
                {
                    lastMoney.gameObject.SetActive(false);
                }
            }
            number++;
            if (number > 5)
                coinWeight *= 2;
            yield return new WaitForSeconds(0.07f);
        }

        lastMoney.gameObject.SetActive(false);

        // Whatever is left under the current weight goes out as one last coin of that size, and
        // only this remainder is reported to Daily.MoneyEarned.
        if (prizeCoins != 0)
        {
            lastMoney.gameObject.SetActive(false);
            InstantiateCoin(prizeCoins, coinClaimStartPosition.transform.position);
            Daily.MoneyEarned(prizeCoins);
        }
        moneyBar.transform.GetChild(0).GetComponent<Text>().text = "+ 0";
        gameManager.gameObject.GetComponent<UIManager>().UpdateCoinText();
        // After the label resets and the coin display refreshes, a 2 s pause comes before
        // UIManager's ClaimFillBoxNoThanks.
        yield return new WaitForSeconds(2f);
        gameManager.GetComponent<UIManager>().ClaimFillBoxNoThanks();
        
    }

    private void InstantiateCoin(int coinWeight, Vector3 position)
    {
        // Loads the coin prefab from Resources on each call, parents it under moneyLayer and gives
        // MoneyMove its weight, the GameManager object and the collect point.
        GameObject coin = Instantiate(Resources.Load("Evvadex/UI/Money") as GameObject, moneyLayer.transform);
                coin.transform.position = position;
                coin.GetComponent<MoneyMove>().CoinWeight = coinWeight;
                coin.GetComponent<MoneyMove>().SetGameManager = gameManager.transform.gameObject;
                coin.GetComponent<MoneyMove>().CollectPoint = coinCollectPoint;
    }
    #endregion
}
