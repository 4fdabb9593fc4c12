/*
 * Runs the watch-ads reward panel. It reads and writes the ad counter and the per-stage claim
 * flags in the MainValues singleton. OnEnable, Add and ResetCount each refresh the count text,
 * then UpdateProgressBar, then MoneyPrize. UpdateProgressBar sizes the bar from the Stage
 * thresholds, and MoneyPrize shows a coin icon for each reached, unclaimed stage. Claim pays out
 * those prizes as flying MoneyMove coins, marks them claimed and saves. Once the count reaches 90
 * and the free no-ads reward is not yet taken, it shows the free no-ads widget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeNoAds : MonoBehaviour
{
    [SerializeField] private GameObject noAdsFreeWidget;
    [SerializeField] private UnityEngine.UI.Text countText;
    [SerializeField] private GameObject progressBar;
    [SerializeField] private GameObject progressBarTop;
    /// <summary>
    /// Bar width in UI units at full progress and the bar's X offset; UpdateProgressBar uses both
    /// to anchor the bar's left edge.
    /// </summary>
    private float progressBarMax = 731.0f;
    private float progressBarX = 24.0f;
    [SerializeField] private GameObject claimButton;
    [SerializeField] private GameObject freeNoAdsButton;
    [SerializeField] private GameObject coinCollectPoint;
    [SerializeField] private GameObject moneyLayer;
    [SerializeField] private GameObject mainMoneyBar;
    [SerializeField] private UnityEngine.UI.Text moneyText;
    [SerializeField] private GameObject moneyIcons;
    [SerializeField] private GameObject moneyShadow;

    public int current = 0;

    private void OnEnable()
    {
        //set up money bar
        moneyText.transform.parent.gameObject.transform.position = mainMoneyBar.transform.position;

        countText.text = MainValues.mainValues.CountFreeNoADs + "/" + MainValues.mainValues.NeedToWatchAds;
        UpdateProgressBar();
        MoneyPrize();
    }
    
    //while for update money bar
    private void Update()
    {
        // Refreshed every frame because coins are added to Coins one at a time as each MoneyMove
        // coin arrives.
        moneyText.text = MainValues.mainValues.Coins.ToString();
    }

    //update progress bat
    private void UpdateProgressBar()
    {
        // Caps the counter at 90, which is also the count that unlocks the free no-ads widget.
        if (MainValues.mainValues.CountFreeNoADs > 90)
            MainValues.mainValues.CountFreeNoADs = 90;
        int stageIndex = 0;
        // The index ends one past the last threshold the count has strictly passed: with Stage 5,
        // 15, … and a count of 10 it is 1, and a count of exactly 5 still gives 0.
        for (int i = 0; i < MainValues.mainValues.Stage.Count; i++)
        {
            if (MainValues.mainValues.CountFreeNoADs > MainValues.mainValues.Stage[i])
                stageIndex = i + 1;
        }
        // Keeps the index inside the Stage list so Stage[stageIndex] below never goes out of
        // range.
        if (stageIndex > MainValues.mainValues.Stage.Count - 1)
            stageIndex = MainValues.mainValues.Stage.Count - 1;
        // Example: with NeedToWatchAds 90, one ad is 731 / 90 ≈ 8.12 units.
        float pixelsPerAd = progressBarMax / MainValues.mainValues.NeedToWatchAds;
        float barWidth = 120 * stageIndex;

        float stageGap = 0.0f;
        if (stageIndex != 0)
        {
            // Each stage owns 120 units, and the scaled distance to the next threshold is added to
            // that; with Stage 5, 15, count 10 and 8.12 units per ad: 240 + 15/10 × (10 − 15) ×
            // 8.12 ≈ 179.1.
            barWidth = 120 * (stageIndex + 1);
            stageGap = MainValues.mainValues.Stage[stageIndex] - MainValues.mainValues.Stage[stageIndex - 1];
            barWidth += 15f / stageGap * (MainValues.mainValues.CountFreeNoADs - MainValues.mainValues.Stage[stageIndex]) * pixelsPerAd;
        }
        else
        {
            // First segment grows from zero: with Stage[0] 5, count 3 and 8.12 units per ad, the
            // width is 15/5 × 3 × 8.12 ≈ 73.1.
            barWidth += 15f / MainValues.mainValues.Stage[stageIndex] * MainValues.mainValues.CountFreeNoADs * pixelsPerAd;
        }

        // The bar is centred on its own width, so the X position moves by half of barWidth to keep
        // the left edge at progressBarX - progressBarMax / 2.
        progressBarTop.GetComponent<RectTransform>().anchoredPosition = new Vector2(progressBarX - progressBarMax / 2f + barWidth / 2f, 3.9f);
        progressBarTop.GetComponent<RectTransform>().sizeDelta = new Vector2(barWidth, 52f);
    }

    //money prize for watching ads
    private void MoneyPrize()
    {
        // The button starts disabled and is enabled only when the loop below finds a reached stage
        // whose prize is unclaimed.
        claimButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
        //lazy check
        if(MainValues.mainValues.ClaimPrize.Count == 0)
        {
            for(int i = 0; i < MainValues.mainValues.Stage.Count; i++)
            {
                MainValues.mainValues.ClaimPrize.Add(false);
            }
        }

        //check for watch ads
        for(int i = 0; i < MainValues.mainValues.Stage.Count; i++)
        {
            // Index 5 gets no coin icon or shadow here and is also skipped in Claim.
            if (i == 5)
                continue;
            
            // Below a threshold the stage shows its shadow and no icon.
            if(MainValues.mainValues.CountFreeNoADs < MainValues.mainValues.Stage[i])
            {
                moneyShadow.transform.GetChild(i).gameObject.SetActive(true);
                moneyIcons.transform.GetChild(i).gameObject.SetActive(false);

            }
            else
            {
                // A reached stage that is already claimed keeps its shadow hidden, and its icon is
                // left as Claim set it.
                if(MainValues.mainValues.ClaimPrize[i] == false)
                {
                    moneyIcons.transform.GetChild(i).gameObject.SetActive(true);
                    moneyIcons.transform.GetChild(i).transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = MainValues.mainValues.ClaimPrizeSize[i].ToString();
                    claimButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                }
                moneyShadow.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        //show free no ads widget
        if(!claimButton.GetComponent<UnityEngine.UI.Button>().interactable && MainValues.mainValues.CountFreeNoADs >= 90 && !MainValues.mainValues.IsFreeNoADs)
        {
            // Runs only when nothing is left to claim, the count is at least 90 and the free
            // no-ads reward is not yet taken; FadeOut is called on this object's FadeInOutUI.
            noAdsFreeWidget.SetActive(true);
            GetComponent<FadeInOutUI>().FadeOut();
        }
    }

    //method for claim button
    public void Claim()
    {
        // Disabled first, so a second press during the payout does nothing until MoneyPrize runs
        // again.
        claimButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
        for (int i = 0; i < MainValues.mainValues.Stage.Count; i++)
        {
            //skip super package
            if (i == 5)
                continue;
            
            if(MainValues.mainValues.CountFreeNoADs >= MainValues.mainValues.Stage[i])
            {
                if(MainValues.mainValues.ClaimPrize[i] == false)
                {
                    // The start point is child 1 of the stage's icon, read before the icon is
                    // hidden just below; the prize size is cast to int coins.
                    StartCoroutine(ClaimCoroutine((int)MainValues.mainValues.ClaimPrizeSize[i], moneyIcons.transform.GetChild(i).transform.GetChild(1).transform.position));
                    // Marking the flag right away keeps a later Claim from paying the same stage
                    // twice.
                    MainValues.mainValues.ClaimPrize[i] = true;
                    moneyIcons.transform.GetChild(i).gameObject.SetActive(false);
                    moneyShadow.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        // Refreshes the lobby button's attention marker from the updated flags, then saves the
        // game, flags included; the no-ads widget follows one second later.
        freeNoAdsButton.GetComponent<FreeNoAdsButton>().UpdateAttention();
        GameManager.gameManager.GetComponent<LoadSave>().SaveGame();

        //show no ads widget
        if (MainValues.mainValues.CountFreeNoADs >= 90 && !MainValues.mainValues.IsFreeNoADs)
            Invoke("ShowFreeNoAdsWidget", 1f);
    }

    //show widget
    private void ShowFreeNoAdsWidget()
    {
        // Called by name through Invoke in Claim, so renaming this method breaks that call.
        noAdsFreeWidget.SetActive(true);
        GetComponent<FadeInOutUI>().FadeOut();
    }

    //method to add watch ads
    public void Add()
    {
        // Each call adds 5; UpdateProgressBar then caps the value at 90.
        MainValues.mainValues.CountFreeNoADs+=5;
        countText.text = MainValues.mainValues.CountFreeNoADs + "/" + MainValues.mainValues.NeedToWatchAds;
        UpdateProgressBar();
        MoneyPrize();
    }

    //method to reset watch counter
    public void ResetCount()
    {
        // Clears progress so every stage is unreached again.
        MainValues.mainValues.CountFreeNoADs = 0;
        // The claimed flags are emptied and MoneyPrize below rebuilds them; the prize sizes stay.
        MainValues.mainValues.ClaimPrize.Clear();
        countText.text = MainValues.mainValues.CountFreeNoADs + "/" + MainValues.mainValues.NeedToWatchAds;
        UpdateProgressBar();
        MoneyPrize();
    }

    //coroutine for coin move
    private IEnumerator ClaimCoroutine(int prizeCoins, Vector3 coinClaimStartPosition)
    {
        //check zero value
        if (prizeCoins == 0)
            prizeCoins = 1;

        //Coin generation
        int coinWeight = 10;
        int number = 0;
        // Spawns 10-coin pieces, and after the sixth spawn the weight doubles each pass; a prize
        // of 100 yields six 10s, one 20, and a 20 remainder coin after the loop.
        while (prizeCoins >= coinWeight)
        {
            if( (prizeCoins - coinWeight) >= 0)
            {
                InstantiateCoin(coinWeight, coinClaimStartPosition);
                prizeCoins -= coinWeight;
            }
            if (++number > 5)
                coinWeight *= 2;
            // Spaces coin spawns 0.07 s apart.
            yield return new WaitForSeconds(0.07f);
        }
        //check for end
        if (prizeCoins != 0)
        {
            InstantiateCoin(prizeCoins, coinClaimStartPosition);
            Daily.MoneyEarned(prizeCoins);
        }
        //update lobby
        GameManager.gameManager.gameObject.GetComponent<UIManager>().UpdateCoinText();
        yield return new WaitForSeconds(1f);
    }

    //coing
    private void InstantiateCoin(int coinWeight, Vector3 position)
    {
        // Loads the coin prefab from Resources on every call and parents it to moneyLayer. The
        // MoneyMove fields are set in the same frame, before the coin's Start runs and reads them.
        GameObject coin = (GameObject)Instantiate(Resources.Load("Evvadex/UI/Money"), moneyLayer.transform);
        coin.transform.position = position;
        coin.GetComponent<MoneyMove>().CoinWeight = coinWeight;
        coin.GetComponent<MoneyMove>().SetGameManager = GameManager.gameManager.gameObject;
        coin.GetComponent<MoneyMove>().CollectPoint = coinCollectPoint;
    }
}
