/*
 * Runs a three-day login reward. Static dates and flags track when each day's prize becomes due,
 * whether its button has been shown and whether it has been claimed. InitDailyReward starts the
 * cycle at today's midnight, and CheckIfToShow turns the static state into showDailyReward.
 * UpdateUI runs each time the window is enabled: it lays out the three day slots, moves later due
 * dates forward and saves. Days one and two pay out as animated coins through ClaimCoroutine,
 * while day three unlocks the mainPrize gun and sets a PlayerPrefs key that stops the window from
 * being due again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : MonoBehaviour
{
    /// <summary>
    /// Static handle to this component, assigned in Awake.
    /// </summary>
    public static DailyReward obj;
    [SerializeField] private Text nextRewardTimeText;
    [SerializeField] private Text nextRewardTimeTextII;
    [SerializeField] private Text prizeFirst;
    [SerializeField] private Text prizeSecond;
    [SerializeField] private GameObject dayFirstOn;
    [SerializeField] private GameObject dayFirstClaimed;
    [SerializeField] private GameObject day1Soon;
    [SerializeField] private GameObject day1ClaimButton;
    [SerializeField] private GameObject daySecondOn;
    [SerializeField] private GameObject daySecondClaimed;
    [SerializeField] private GameObject day2Soon;
    [SerializeField] private GameObject day2ClaimButton;
    [SerializeField] private GameObject dayThirdOn;
    [SerializeField] private GameObject dayThirdClaimed;
    [SerializeField] private GameObject day3Soon;
    [SerializeField] private GameObject day3ClaimButton;
    [SerializeField] private GameObject mainPrize;
    [SerializeField] private GameObject timeButton;
    [SerializeField] private GameObject shopPreviewPosition;
    [SerializeField] private GameObject moneyLayer;
    [SerializeField] private GameObject coinCollectPoint;
    [SerializeField] private GameObject claimPrizeLayout;
    private GameManager gameManager;
    /// <summary>
    /// Coin amounts for days one and two. ClaimCoroutine splits them into coins, so 100 becomes six
    /// coins of 10, one of 20 and a final coin of 20.
    /// </summary>
    private int firstPrize = 100;
    private int secondPrize = 200;
    private int thirdPrize = 300;
    /// <summary>
    /// Holds the days that are claimable in the current UpdateUI pass. Only its count is read, to
    /// show timeButton when nothing can be claimed.
    /// </summary>
    private List<int> claimList = new List<int>();
    public static bool showDailyReward;
    /// <summary>
    /// Due dates for the three days. InitDailyReward sets them, and UpdateUI and ClaimReward later
    /// move the second and third forward.
    /// </summary>
    public static System.DateTime firstDay;
    public static System.DateTime secondDay;
    public static System.DateTime thirdDay;
    //прием наград
    public static bool dayOnePrizeRecieved;
    public static bool dayTwoPrizeRecieved;
    public static bool dayThreePrizeRecieved;
    /// <summary>
    /// A shown flag means the day's claim button has been displayed once. The first showing pushes
    /// the next day's date, and later days only become due after the previous day was shown.
    /// </summary>
    public static bool dayOnePrizeShown;
    public static bool dayTwoPrizeShown;
    public static bool dayThreePrizeShown;

    void Awake()
    {
        DailyReward.obj = gameObject.GetComponent<DailyReward>();
    }
    void Start()
    {
        // Looked up by object name. ClaimReward and ClaimCoroutine need it, so a claim requires
        // Start to have run; OnEnable runs before Start, but UpdateUI does not use this field.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    void OnEnable()
    {
        // Rebuilds the slots on every opening, and this pass is also where due dates advance and
        // the state is saved.
        UpdateUI();
    }
    void Update()
    { }

    /// <summary>
    /// Shows the time left until the next local midnight, recomputed on every physics step. Each
    /// part counts down from its maximum, so at 14:05:30 the text reads 09:54:29.
    /// </summary>
    void FixedUpdate()
    {
        var time = System.DateTime.Now;

        string hour = (24 - 1 - time.Hour).ToString();
        string minutes = (60 - 1 - time.Minute).ToString();
        string seconds = (60 - 1 - time.Second).ToString();

        // Pads single digits to two characters, so 9 becomes 09.
        if (hour.Length == 1)
        {
            hour = "0" + hour;
        }
        if (minutes.Length == 1)
        {
            minutes = "0" + minutes;
        }
        if (seconds.Length == 1)
        {
            seconds = "0" + seconds;
        }

        string text = hour + ":" + minutes + ":" + seconds;
        nextRewardTimeTextII.text = nextRewardTimeText.text = "下次奖励 " + text;
    }


    /// <summary>
    /// Recomputes showDailyReward from scratch on each call. It stays false until InitDailyReward
    /// has set its PlayerPrefs key, and again after the day-three claim has set
    /// DailyRewardReceived.
    /// </summary>
    public static void CheckIfToShow()
    {
        showDailyReward = false;

        if (!PlayerPrefs.HasKey("Init Daily Reward") || PlayerPrefs.HasKey("DailyRewardReceived"))
        {
            return;
        }

        // A day whose button was shown but never claimed keeps the window due.
        if (dayOnePrizeShown && !dayOnePrizeRecieved)
        {
            showDailyReward = true;
        }
        if (dayTwoPrizeShown && !dayTwoPrizeRecieved)
        {
            showDailyReward = true;
        }
        if (dayThreePrizeShown && !dayThreePrizeRecieved)
        {
            showDailyReward = true;
        }
        // A day whose date has come but whose button was never shown is also due. Day three
        // additionally needs day two to have been shown, matching UpdateUI.
        if (DailyReward.firstDay.Date <= System.DateTime.Now && !dayOnePrizeShown)
        {
            showDailyReward = true;
        }
        if (DailyReward.secondDay <= System.DateTime.Now && !dayTwoPrizeShown)
        {
            showDailyReward = true;
        }
        if (DailyReward.thirdDay <= System.DateTime.Now && dayTwoPrizeShown && !dayThreePrizeShown)
        {
            showDailyReward = true;
        }
        // Once all three days are claimed nothing is due, and this overrides every case above.
        if (dayOnePrizeRecieved && dayTwoPrizeRecieved && dayThreePrizeRecieved)
        {
            showDailyReward = false;
        }
    }

    /// <summary>
    /// Day one becomes due from today's midnight, and days two and three one and two days later.
    /// UpdateUI moves those later dates when the earlier days are first shown.
    /// </summary>
    public static void InitDailyReward()
    {
        Debug.Log("Init dailyReward");
        PlayerPrefs.SetString("Init Daily Reward", "true");

        System.DateTime time = System.DateTime.Now;
        // Builds today's local midnight, so each day becomes due at the start of a calendar day,
        // which is the moment the FixedUpdate countdown counts toward.
        DailyReward.firstDay = new System.DateTime(time.Year, time.Month, time.Day, 0, 0, 0, 0, System.DateTimeKind.Local);
        DailyReward.secondDay = DailyReward.firstDay.AddDays(1);
        DailyReward.thirdDay = DailyReward.firstDay.AddDays(2);

        DailyReward.showDailyReward = false;

        MainValues.mainValues.GetComponent<LoadSave>().SaveGame();
    }

    public void UpdateUI()
    {
        // Hides every slot state first, so each pass starts from a blank layout before one state
        // per day is enabled.
        dayFirstOn.SetActive(false);
        dayFirstClaimed.SetActive(false);
        daySecondOn.SetActive(false);
        daySecondClaimed.SetActive(false);
        dayThirdOn.SetActive(false);
        dayThirdClaimed.SetActive(false);

        timeButton.SetActive(false);

        day1Soon.SetActive(false);
        day2Soon.SetActive(false);
        day3Soon.SetActive(false);

        day1ClaimButton.SetActive(false);
        day2ClaimButton.SetActive(false);
        day3ClaimButton.SetActive(false);

        prizeFirst.text = "+" + firstPrize.ToString();
        prizeSecond.text = "+" + secondPrize.ToString();

        // Cleared so that entries from an earlier opening cannot keep timeButton hidden.
        claimList.Clear();

        //первый день
        if (DailyReward.firstDay.Date <= System.DateTime.Now)
        { // Первый день

            if (!dayOnePrizeRecieved)
            {
                // On the first showing of day one, day two moves to the midnight after today.
                // Example: with init on Monday and the first opening on Wednesday, day two becomes
                // due Thursday at 00:00.
                if (!dayOnePrizeShown)
                {
                    System.DateTime time = System.DateTime.Now;
                    DailyReward.secondDay = new System.DateTime(time.Year, time.Month, time.Day, 0, 0, 0, 0, System.DateTimeKind.Local);
                    DailyReward.secondDay = DailyReward.secondDay.AddDays(1);
                }

                dayFirstOn.SetActive(true);
                day1ClaimButton.SetActive(true);
                dayOnePrizeShown = true;
                claimList.Add(1);
            }
            else
            {
                dayFirstClaimed.SetActive(true);
            }
        }
        else
        {
            day1Soon.SetActive(true);
        }

        // Day two also requires day one to have been shown. While it is not due, both the soon
        // marker and the On object are enabled.
        if (DailyReward.secondDay <= System.DateTime.Now && dayOnePrizeShown)
        { // второй день
            if (!dayTwoPrizeRecieved)
            {
                // Same push as for day one: day three becomes due at the midnight after day two is
                // first shown.
                if (!dayTwoPrizeShown)
                {
                    System.DateTime time = System.DateTime.Now;
                    DailyReward.thirdDay = new System.DateTime(time.Year, time.Month, time.Day, 0, 0, 0, 0, System.DateTimeKind.Local);
                    DailyReward.thirdDay = DailyReward.thirdDay.AddDays(1);
                }
                dayTwoPrizeShown = true;
                day2ClaimButton.SetActive(true);
                daySecondOn.SetActive(true);
                claimList.Add(2);
            }
            else
            {
                daySecondClaimed.SetActive(true);
            }
        }
        else
        {
            day2Soon.SetActive(true);
            daySecondOn.SetActive(true);
        }

        if (DailyReward.thirdDay <= System.DateTime.Now && dayTwoPrizeShown)
        { // третий день
            if (!dayThreePrizeRecieved)
            {
                dayThreePrizeShown = true;
                dayThirdOn.SetActive(true);
                day3ClaimButton.SetActive(true);
                claimList.Add(2);
            }
            else
            {
                dayThirdClaimed.SetActive(true);
            }
        }
        else
        {
            day3Soon.SetActive(true);
            dayThirdOn.SetActive(true);
        }

        //shop preview
        foreach (Transform child in shopPreviewPosition.transform)
        {
            // Removes the previous preview before a new one is created below. Destroy takes effect
            // at the end of the frame.
            Destroy(child.gameObject);
        }
        shopPreviewPosition.GetComponent<ShopItemRotate>().rotate = true;
        GameObject itemPreview = Instantiate(mainPrize.GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);
        // ItemView is optional on the preview; when present, it is switched to its shop
        // presentation.
        if (itemPreview.GetComponent<ItemView>())
        {
            itemPreview.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.Shop);
        }

        // No day is claimable in this pass, so the countdown button appears instead.
        if (claimList.Count == 0)
        {
            timeButton.SetActive(true);
        }

        // Saves after every pass, because the pass itself may have changed the shown flags and due
        // dates.
        MainValues.mainValues.GetComponent<LoadSave>().SaveGame();
    }

    /// <summary>
    /// Handles a day button. The received flag is set and the game saved before any coin animation
    /// starts. An id other than 1, 2 or 3 does nothing.
    /// </summary>
    public void ClaimReward(int id)
    {
        if (id == 1)
        {
            day1ClaimButton.SetActive(false);
            dayFirstOn.SetActive(false);
            dayFirstClaimed.SetActive(true);
            dayOnePrizeRecieved = true;
            gameManager.GetComponent<LoadSave>().SaveGame();
            StartCoroutine(ClaimCoroutine(firstPrize, dayFirstClaimed));
        }
        if (id == 2)
        {
            day2ClaimButton.SetActive(false);
            daySecondOn.SetActive(false);
            daySecondClaimed.SetActive(true);
            dayTwoPrizeRecieved = true;
            // Restarts day three's wait as exactly one day from now rather than from midnight, so
            // a claim at 18:00 makes day three due at 18:00 the next day.
            DailyReward.thirdDay = System.DateTime.Now.AddDays(1);
            gameManager.GetComponent<LoadSave>().SaveGame();
            StartCoroutine(ClaimCoroutine(secondPrize, daySecondClaimed));
        }
        if (id == 3)
        {
            day3ClaimButton.SetActive(false);
            dayThirdOn.SetActive(false);
            dayThirdClaimed.SetActive(true);
            dayThreePrizeRecieved = true;

            // Deactivates the guns in all three lists so that only mainPrize ends up active. The
            // first loop indexes EpicGunsList with the classic count, so it expects that list to
            // be at least as long.
            for (int i = 0; i < MainValues.mainValues.ClassicGunsList.Count; i++)
            {
                MainValues.mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemActive = false;
                MainValues.mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemActive = false;
            }
            for (int i = 0; i < MainValues.mainValues.LegendaryGunsList.Count; i++)
            {
                MainValues.mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemActive = false;
            }

            // The daily quests rotate this queue, so mainPrize is taken out wherever it stands and
            // the other guns keep their order.
            for (int i = MainValues.mainValues.LegendaryGunsQueue.Count; i > 0; i--)
            {
                // The count is read once, so each entry is dequeued exactly once. With queue 4, 7,
                // 2 and gun 7 being mainPrize, the queue ends as 4, 2.
                int gunId = MainValues.mainValues.LegendaryGunsQueue.Dequeue();
                if (MainValues.mainValues.LegendaryGunsList[gunId] != mainPrize)
                {
                    MainValues.mainValues.LegendaryGunsQueue.Enqueue(gunId);
                }
            }

            // Equips the prize, marks it owned and active, and sets the key that makes
            // CheckIfToShow return early from then on.
            gameManager.GetPlayer.GetComponent<Player>().ChangeGuns(mainPrize);
            mainPrize.GetComponent<ShopItem>().ItemOpen = true;
            mainPrize.GetComponent<ShopItem>().ItemActive = true;
            PlayerPrefs.SetString("DailyRewardReceived", "true");
            gameManager.GetComponent<LoadSave>().SaveGame();
            claimPrizeLayout.SetActive(true);
            claimPrizeLayout.GetComponent<Fade>().SetActiveState(true);
            // Day three closes the window here, since no coin coroutine runs to close it.
            gameManager.gameObject.GetComponent<UIManager>().CloseOnlyDailyReward();
        }
    }
    // это захват денег
    private IEnumerator ClaimCoroutine(int prizeCoins, GameObject coinClaimStartPosition)
    {
        // A zero prize is raised to one, so at least one coin is spawned.
        if (prizeCoins == 0)
        {
            prizeCoins = 1;
        }

        // Spawns one coin of coinWeight every 0.07 s, and after the sixth coin the weight doubles
        // each step. Example for 200: six coins of 10 leave 140, then coins of 20, 40 and 80 leave
        // 0.
        int coinWeight = 10;
        int number = 0;

        while (prizeCoins >= coinWeight)
        {
            if ((prizeCoins - coinWeight) >= 0)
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
        // Whatever is below the current weight goes out as one last coin, such as the 20 left over
        // from a prize of 100.
        if (prizeCoins != 0)
        {
            InstantiateCoin(prizeCoins, coinClaimStartPosition.transform.position);
            Daily.MoneyEarned(prizeCoins);
        }
        gameManager.gameObject.GetComponent<UIManager>().UpdateCoinText();
        // Waits so the coins can land before the save and the window closes.
        yield return new WaitForSeconds(1f);
        gameManager.GetComponent<LoadSave>().SaveGame();
        MainValues.mainValues.GetComponent<UIManager>().CloseDailyReward();
    }

    /// <summary>
    /// Spawns the Resources coin prefab under moneyLayer at the given world position and hands it
    /// its value, the GameManager object and the point it flies to.
    /// </summary>
    private void InstantiateCoin(int coinWeight, Vector3 position)
    {
        GameObject coin = (GameObject)Instantiate(Resources.Load("Evvadex/UI/Money"), moneyLayer.transform);
        coin.transform.position = position;
        coin.GetComponent<MoneyMove>().CoinWeight = coinWeight;
        coin.GetComponent<MoneyMove>().SetGameManager = gameManager.transform.gameObject;
        coin.GetComponent<MoneyMove>().CollectPoint = coinCollectPoint;
    }
}
