/*
 * Drives two upgrade panels, money and power. Each can be bought with coins or, when coins fall
 * short and a rewarded video is available, granted by watching one. Awake caches MainValues and
 * GameManager from the object named GameManager, and every other method reads and writes coins,
 * prices, percents and levels through that shared MainValues. Each purchase path ends in
 * UpdateButtons, which rewrites the labels and picks the buy or ad button per panel; a successful
 * coin purchase also shakes its panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UpgradeButtonsUI : MonoBehaviour
{
    #region Screen Objects
    // MONEY INCREMENT
    [SerializeField]
    private GameObject moneyLayer;
    [SerializeField]
    private GameObject powerLayer;

    [SerializeField]
    private GameObject moneyUpgradePriceText;
    [SerializeField]
    private GameObject powerUpgradePriceText;

    [SerializeField]
    private GameObject moneyPercentText;
    [SerializeField]
    private GameObject powerPercentText;

    [SerializeField]
    private GameObject moneyBuyButton;
    [SerializeField]
    private GameObject moneyAdButton;

    [SerializeField]
    private GameObject powerBuyButton;
    [SerializeField]
    private GameObject powerAdButton;
    #endregion

    private MainValues mainValues;
    private GameManager gameManager;
    private bool notEnough;
    private bool notEnoughMoney;
    private bool notEnoughPower;

    private void Awake()
    {
        // Awake runs before OnEnable, so mainValues is already set when OnEnable compares prices;
        // with no object named GameManager, Find returns null and both lookups throw.
        mainValues = GameObject.Find("GameManager").GetComponent<MainValues>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Recomputed on every enable: each flag is true only when Coins is below that upgrade's
        // price, and notEnough is true if either one is short.
        notEnough = false;
        notEnoughMoney = false;
        notEnoughPower = false;
        adButtonName = "";
        if (mainValues.Coins < mainValues.MoneyUpgradePrice)
        {
            notEnough = true;
            notEnoughMoney = true;
        }
        if (mainValues.Coins < mainValues.PowerUpgradePrice)
        {
            notEnough = true;
            notEnoughPower = true;
        }
    }

    #region Function UpdateButtons
    /// <summary>
    /// Resets both panels' anchored y to 0, which also snaps back a panel left mid-shake, before
    /// the labels are refreshed.
    /// </summary>
    public void UpdateButtons()
    {
        moneyLayer.GetComponent<RectTransform>().anchoredPosition = new Vector2(moneyLayer.GetComponent<RectTransform>().anchoredPosition.x, 0);
        powerLayer.GetComponent<RectTransform>().anchoredPosition = new Vector2(powerLayer.GetComponent<RectTransform>().anchoredPosition.x, 0);

        moneyUpgradePriceText.GetComponent<Text>().text = mainValues.MoneyUpgradePrice.ToString();
        moneyPercentText.GetComponent<Text>().text = mainValues.MoneyPercent.ToString() + "%";

        powerUpgradePriceText.GetComponent<Text>().text = mainValues.PowerUpgradePrice.ToString();
        powerPercentText.GetComponent<Text>().text = mainValues.PowerPercent.ToString() + "%";

        moneyAdButton.SetActive(false);
        powerAdButton.SetActive(false);

        moneyBuyButton.SetActive(true);
        powerBuyButton.SetActive(true);

        // Example: Coins 40 and price 50 make the buy button non-interactable. If a rewarded video
        // is available, the ad button replaces it and an impression is logged with placement
        // Bonus; otherwise the greyed buy button stays.
        if (mainValues.Coins >= mainValues.MoneyUpgradePrice)
        {
            moneyBuyButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            moneyBuyButton.GetComponent<Button>().interactable = false;
            if (AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
            {
                moneyAdButton.SetActive(true);
                moneyBuyButton.SetActive(false);
                moneyAdButton.GetComponent<Button>().interactable = true;
                string placement = "Bonus";
                GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", placement, false);
            }
        }
        
        if (mainValues.Coins >= mainValues.PowerUpgradePrice)
        {
            powerBuyButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            powerBuyButton.GetComponent<Button>().interactable = false;
            if (AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
            {
                powerAdButton.SetActive(true);
                powerBuyButton.SetActive(false);
                powerAdButton.GetComponent<Button>().interactable = true;
                string placement = "Power";
                
                GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", placement, false);
            }
        }
    }
    #endregion

    private void Update()
    {

    }

    public void BuyMoneyIncrement()
    {
        // Disabled up front; the UpdateButtons call at the end turns it back on only if coins
        // still cover the new price. Example: Coins 100, price 50 and MoneyIncrement 25 give Coins
        // 50 and price 75, so it stays disabled.
        moneyBuyButton.GetComponent<Button>().interactable = false;
        if (mainValues.Coins >= mainValues.MoneyUpgradePrice)
        {
            mainValues.Coins -= mainValues.MoneyUpgradePrice;
            mainValues.MoneyUpgradePrice += mainValues.MoneyIncrement;
            mainValues.MoneyPercent += mainValues.PercentIncrement;

            gameManager.GetComponent<UIManager>().UpdateCoinText();

            mainValues.MoneyUpgradeLevel++;
            AnalyticsAndAdsTelbetor.SendEvent("Incremental_1", mainValues.MoneyUpgradeLevel.ToString());

            StartCoroutine(ShakeButton(moneyLayer));
        }
        UpdateButtons();
    }
    public void BuyPowerIncrement()
    {
        // Same flow as BuyMoneyIncrement, applied to the power price, percent and level.
        powerBuyButton.GetComponent<Button>().interactable = false;
        if (mainValues.Coins >= mainValues.PowerUpgradePrice)
        {
            mainValues.Coins -= mainValues.PowerUpgradePrice;
            mainValues.PowerUpgradePrice += mainValues.MoneyIncrement;
            mainValues.PowerPercent += mainValues.PercentIncrement;
            
            gameManager.GetComponent<UIManager>().UpdateCoinText();

            StartCoroutine(ShakeButton(powerLayer));

            mainValues.PowerUpgradelevel++;
            AnalyticsAndAdsTelbetor.SendEvent("Incremental_2", mainValues.PowerUpgradelevel.ToString());
        }
        UpdateButtons();
    }

    #region Advertisment

    /// <summary>
    /// Result of the money video. On success it applies the same price, percent and level rise as a
    /// coin purchase but takes no coins, and it zeroes NotEnoughMoneyCount; on failure the values
    /// are unchanged. The loading icon is removed either way.
    /// </summary>
    public void callback(bool isSuccess, int value)
    {
        notEnough = false;
        if (isSuccess)
        {
            mainValues.MoneyUpgradePrice += mainValues.MoneyIncrement;
            mainValues.MoneyPercent += mainValues.PercentIncrement;
            mainValues.MoneyUpgradeLevel++;


            mainValues.NotEnoughMoneyCount = 0;
            AnalyticsAndAdsTelbetor.SendEvent("Video_upgrade_1", mainValues.MoneyUpgradeLevel.ToString());
        }
        mainValues.GetComponent<UIManager>().LoadingIcon(moneyAdButton.transform, false);
        UpdateButtons();
    }
    public void ShowAdMoneyIncrement()
    {
        // The icon stays until callback clears it; callback is attached to the request's
        // SuccessCallback, and its isSuccess argument decides whether the upgrade is granted.
        mainValues.GetComponent<UIManager>().LoadingIcon(moneyAdButton.transform, true);

        AReward.ADData data;
        data = new AReward.ADData();
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback += callback;
        SDK.Instance.Video(data);
    }

    /// <summary>
    /// Power counterpart of callback, with the same success, failure and loading-icon handling.
    /// </summary>
    public void callback2(bool isSuccess, int value)
    {
        if (isSuccess)
        {
            mainValues.PowerUpgradePrice += mainValues.MoneyIncrement;
            mainValues.PowerPercent += mainValues.PercentIncrement;
            mainValues.PowerUpgradelevel++;

            mainValues.NotEnoughMoneyCount = 0;
            AnalyticsAndAdsTelbetor.SendEvent("Video_upgrade_2", mainValues.PowerUpgradelevel.ToString());
        }
        mainValues.GetComponent<UIManager>().LoadingIcon(powerAdButton.transform, false);
        UpdateButtons();
    }

    public void ShowAdPowerIncrement()
    {
        mainValues.GetComponent<UIManager>().LoadingIcon(powerAdButton.transform, true);

        AReward.ADData data;
        data = new AReward.ADData();
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback += callback2;
        SDK.Instance.Video(data);
    }
    #endregion

    #region Shake Button
    /// <summary>
    /// Shakes a panel for two seconds, stepping once per physics step, then restores its anchored y
    /// to 0.
    /// </summary>
    private IEnumerator ShakeButton(GameObject shakeObject)
    {
        float _shakeTime = 2f;
        float startTime = Time.time;
        float _shakeTimeWithStartTime = startTime + _shakeTime;
        Vector3 oldPos = shakeObject.transform.position;

        while (Time.time <= _shakeTimeWithStartTime)
        {
            float elapsed = Time.time - startTime;
            // Damped sine: the amplitude of 10 decays as e^-t, to about 3.7 at 1 s and 1.4 at 2 s.
            // The angle 25·2π·10·t·Deg2Rad comes to about 27.4·t radians, near 4.4 oscillations
            // per second.
            float shakeY = Mathf.Exp(-1 * elapsed) * Mathf.Sin(25 * 2 * Mathf.PI * 10 * elapsed * Mathf.Deg2Rad) * 10;
            shakeObject.transform.position = new Vector3(shakeObject.transform.position.x, oldPos.y + shakeY, shakeObject.transform.position.z);
            yield return new WaitForFixedUpdate();
        }

        shakeObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(shakeObject.GetComponent<RectTransform>().anchoredPosition.x, 0);
    }
    #endregion

    private string adButtonName ="";
}
