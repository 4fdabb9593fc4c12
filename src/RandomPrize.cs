/*
 * Runs an end-of-level prize panel. UpdatePrize shows either a rotating preview of the legendary
 * bullet at the front of LegendaryBulletsQueue or, when that queue is empty, a coin reward of
 * three times CoinsForLevel. CloseNoThanks moves the offered bullet to the back of the queue.
 * ClaimBulletAd asks for a rewarded video, whose callback either grants and equips the bullet or
 * starts ClaimCoroutine to spawn flying coins. Each path that closes the panel sets
 * UIManager.WinSequenceNext and fades the panel out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomPrize : MonoBehaviour
{
    private MainValues mainValues;
    private GameManager gameManager;
    [SerializeField] private GameObject shopPreviewPosition;
    [SerializeField] private GameObject moneyLayer;
    [SerializeField] private GameObject moneyBar;
    [SerializeField] private GameObject coinClaimStartPosition;
    [SerializeField] private GameObject coinCollectPoint;
    [SerializeField] private GameObject lastMoney;
    [SerializeField] private GameObject claimButton;
    [SerializeField] private GameObject claimNoButton;

    /// <summary>
    /// Both components are looked up on the object named GameManager, so that object must exist
    /// with MainValues and GameManager attached before Awake runs.
    /// </summary>
    private void Awake()
    {
        mainValues = GameObject.Find("GameManager").GetComponent<MainValues>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void UpdatePrize()
    {
        // Claim is enabled only when a rewarded video is ready. Decline is re-enabled on every
        // call because a coin claim in callback turns both buttons off.
        claimButton.GetComponent<Button>().interactable = false;
        claimNoButton.GetComponent<Button>().interactable = true;
        if (AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
        {
            claimButton.GetComponent<Button>().interactable = true;
        }

        // Removes the previous preview so that repeated calls do not stack models.
        foreach (Transform child in shopPreviewPosition.transform)
        {
            Destroy(child.gameObject);
        }

        // Peek leaves the bullet at the front of the queue until it is granted in callback or
        // rotated in CloseNoThanks.
        if (mainValues.LegendaryBulletsQueue.Count != 0)
        {
            moneyBar.SetActive(false);
            lastMoney.gameObject.SetActive(false);
            GameObject bullet = Instantiate(
                mainValues.LegendaryBulletsList[mainValues.LegendaryBulletsQueue.Peek()].GetComponent<ShopItem>()
                    .ShopPreviewItem, shopPreviewPosition.transform);
            if (bullet.GetComponent<ItemView>())
            {
                bullet.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.Shop);
            }

            // Items flagged doNotRotateInShop have spinning turned off and are reset to zero
            // rotation so they face forward; other items spin again.
            if (mainValues.LegendaryBulletsList[mainValues.LegendaryBulletsQueue.Peek()].GetComponent<ShopItem>()
                .doNotRotateInShop)
            {
                shopPreviewPosition.GetComponent<ShopItemRotate>().rotate = false;
                shopPreviewPosition.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                shopPreviewPosition.GetComponent<ShopItemRotate>().rotate = true;
            }
        }
        else
        {
            moneyBar.SetActive(true);
            lastMoney.gameObject.SetActive(true);
            // This uses the same formula as the coin claim in callback, so with CoinsForLevel 20
            // the label reads "+ 60" and 60 coins are paid.
            moneyBar.transform.GetChild(0).GetComponent<Text>().text = "+ " + (mainValues.CoinsForLevel * 3).ToString();
        }
    }

    void Update()
    {
    }

    public void CloseNoThanks()
    {
        // Moves the front bullet to the back so the next panel offers a different one; with a
        // single queued bullet the same one returns.
        if (mainValues.LegendaryBulletsQueue.Count != 0)
        {
            int bulletNumber = mainValues.LegendaryBulletsQueue.Dequeue();
            mainValues.LegendaryBulletsQueue.Enqueue(bulletNumber);
        }

        UIManager.WinSequenceNext = true;
        GetComponent<Fade>().SetActiveState(false);
    }

    /// <summary>
    /// Ad result handler. Nothing happens on failure except hiding the loading icon. The value
    /// argument is ignored.
    /// </summary>
    public void callback(bool isSuccess, int value)
    {
        if (isSuccess)
        {
            if (mainValues.LegendaryBulletsQueue.Count != 0)
            {
                // Deactivates every bullet so that only the granted one ends up active. The index
                // also reads EpicBulletsList, so that list must be at least as long as
                // ClassicBulletsList.
                for (int i = 0; i < mainValues.ClassicBulletsList.Count; i++)
                {
                    mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemActive = false;
                    mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemActive = false;
                }

                for (int j = 0; j < mainValues.LegendaryBulletsList.Count; j++)
                {
                    mainValues.LegendaryBulletsList[j].GetComponent<ShopItem>().ItemActive = false;
                }

                // Dequeue removes the granted bullet for good; its zero-based index is sent as a
                // one-based label.
                int bulletNumber = mainValues.LegendaryBulletsQueue.Dequeue();
                gameManager.GetPlayer.GetComponent<Player>().ChangeBullets(mainValues.LegendaryBulletsList[bulletNumber]);
                mainValues
                    .LegendaryBulletsList[bulletNumber]
                    .GetComponent<ShopItem>().ItemOpen = true;
                mainValues
                    .LegendaryBulletsList[bulletNumber]
                    .GetComponent<ShopItem>().ItemActive = true;
                AnalyticsAndAdsTelbetor.SendEvent("Bullets_purchased_L", (bulletNumber + 1).ToString());
                AnalyticsAndAdsTelbetor.SendEvent("Video_gift");
                // Saves after ItemOpen and ItemActive are set so that ownership and selection
                // persist.
                gameManager.GetComponent<LoadSave>().SaveGame();

                UIManager.WinSequenceNext = true;
                GetComponent<Fade>().SetActiveState(false);
            }
            else
            {
                // Both buttons are disabled while coins fly so the reward cannot be claimed twice.
                StartCoroutine(ClaimCoroutine(mainValues.CoinsForLevel * 3));
                claimButton.GetComponent<Button>().interactable = false;
                claimNoButton.GetComponent<Button>().interactable = false;
            }
        }
        // Runs on success and failure alike.
        mainValues.GetComponent<UIManager>().LoadingIcon(claimButton.transform, false);
    }

    public void ClaimBulletAd()
    {
        mainValues.GetComponent<UIManager>().LoadingIcon(claimButton.transform, true);
        // Only the type and callback are set on the default struct; the SDK reports the result
        // through callback.
        AReward.ADData bonusVideo = default(AReward.ADData);
        bonusVideo.adtype = AReward.ADtype.Vides;
        bonusVideo.SuccessCallback = callback;
        SDK.Instance.Video(bonusVideo);
    }

    IEnumerator ClaimCoroutine(int prizeCoins)
    {
        // A zero prize still pays one coin.
        if (prizeCoins == 0)
        {
            prizeCoins = 1;
        }

        // Coins start at weight 10 and the weight doubles after the sixth coin and each one after
        // it. For 95: six coins of 10 leave 35, then a 20 leaves 15 and the weight becomes 40, so
        // the loop ends and 15 is paid as one last coin.
        int coinWeight = 10;
        int number = 0;
        while (prizeCoins >= coinWeight)
        {
            if (prizeCoins - coinWeight >= 0)
            {
                InstantiateCoin(coinWeight, coinClaimStartPosition.transform.position);
                prizeCoins = prizeCoins - coinWeight;
            }

            number++;
            if (number > 5)
            {
                coinWeight *= 2;
            }

            yield return new WaitForSeconds(0.07f);
        }

        // Daily.MoneyEarned and hiding lastMoney happen only when a remainder coin is spawned.
        if (prizeCoins != 0)
        {
            InstantiateCoin(prizeCoins, coinClaimStartPosition.transform.position);
            Daily.MoneyEarned(prizeCoins);
            lastMoney.SetActive(false);
        }

        gameManager.gameObject.GetComponent<UIManager>().UpdateCoinText();
        // The one-second wait lets the coins travel before saving and closing the panel.
        yield return new WaitForSeconds(1f);
        gameManager.GetComponent<LoadSave>().SaveGame();
        UIManager.WinSequenceNext = true;
        GetComponent<Fade>().SetActiveState(false);
    }

    void InstantiateCoin(int coinWeight, Vector3 position)
    {
        // Each call loads the coin prefab from Resources, parents it under moneyLayer and places
        // it at the given world position. MoneyMove then gets its weight, the game manager and the
        // collect point.
        var coin =
            (GameObject)Instantiate(Resources.Load("Johnny/UI/Money"), moneyLayer.transform);
        coin.transform.position = position;
        coin.GetComponent<MoneyMove>().CoinWeight = coinWeight;
        coin.GetComponent<MoneyMove>().SetGameManager = gameManager.transform.gameObject;
        coin.GetComponent<MoneyMove>().CollectPoint = coinCollectPoint;
    }
}
