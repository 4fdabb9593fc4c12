/*
 * Keeps the daily-quest state in static counters shared across scenes, builds each day's three
 * quests and drives the daily window that shows them. SetDailyQuests fills the difficulty tables
 * and the day schedule and restores the counters, and SetToZeroDailyQuests then builds questsToDo
 * from those tables. InitNewQuests and NextDayQuests choose between these first-time and next-day
 * paths. Gameplay raises the counters through KilledEnemy, PassedLevel and the other small
 * increment methods, and UpdateQuestUI and AttentionCheck compare them with each quest's target. A
 * rewarded video can push a counter straight to its target, and claiming a prize marks the quest
 * claimed and spawns animated coins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Daily : MonoBehaviour
{
    /// <summary>
    /// One UI row per quest, indexed by the same 0-based key as questsToDo, so it needs at least as
    /// many entries as there are quests.
    /// </summary>
    [SerializeField]
    private List<QuestUI> questUis = new List<QuestUI>();
    /// <summary>
    /// Index into daysNQuestsList that picks today's schedule; NextDayQuests advances it and wraps
    /// it back to zero.
    /// </summary>
    public static int questDayNumber = 0;
    public static int killedEnemies = 0;
    public static int passedLevels = 0;
    public static int itemsPurchased = 0;
    public static int moneyEarned = 0;
    public static int openBoxes = 0;
    /// <summary>
    /// Day of the month, set from DateTime.Today by SetToZeroDailyQuests.
    /// </summary>
    public static int todayNumber = 0;
    /// <summary>
    /// Zero means quests were never initialised, which makes InitNewQuests take its first-time
    /// path.
    /// </summary>
    public static int initQuestsForDay = 0;
    /// <summary>
    /// Stays at the default DateTime unless InitNewQuests runs its first-time path in the last two
    /// hours of the day.
    /// </summary>
    public static DateTime firstQuestLowTime = new DateTime();
    public static bool todayPrizeReceived = false;
    public static bool showDailyWindowInLobby = false;
    public static bool questInit = false;
    private MainValues mainValues;
    [Header("Daily UI elements")]
    [SerializeField]
    private GameObject timeLeft;
    [SerializeField]
    private GameObject moneyLayer;
    [SerializeField]
    private GameObject coinCollectPoint;
    [SerializeField]
    private GameObject mainPrize;
    private GameManager gameManager;
    public class Quest
    {
        public QuestType questType;
        public int questId;
        public int valueToReach;
        public int prize;
        public bool claimed;
    }
    /// <summary>
    /// Keyed 0, 1, 2 for the easy, normal and hard quest, the same value as each quest's questId.
    /// </summary>
    public static Dictionary<int, Quest> questsToDo = new Dictionary<int, Quest>();

    public enum DailyQuestType
    {
        Easy,
        Normal,
        Hard
    }

    public enum QuestType
    {
        Kill,
        PassLevel,
        Buy,
        EarnMoney,
        OpenBoxes
    }
    /// <summary>
    /// One schedule entry: each number is a code for the quest type of that difficulty, read by
    /// SetToZeroDailyQuests as 1 Kill, 2 PassLevel, 3 Buy (OpenBoxes for hard), and anything else
    /// EarnMoney.
    /// </summary>
    public class DaysAndQuests
    {
        public int day;
        public int easyQuestNumber;
        public int normalQuestNumber;
        public int hardQuestNumber;
        public DaysAndQuests(int _day, int _easyQuestNumber, int _normalQuestNumber, int _hardQuestNumber)
        {
            day = _day;
            easyQuestNumber = _easyQuestNumber;
            normalQuestNumber = _normalQuestNumber;
            hardQuestNumber = _hardQuestNumber;
        }
    }

    public static Dictionary<DailyQuestType, DailyQuestPrefab> questsDictionary = new Dictionary<DailyQuestType, DailyQuestPrefab>();

    /// <summary>
    /// Targets for every quest type at one difficulty; SetToZeroDailyQuests reads only the field
    /// that matches the type chosen for the day.
    /// </summary>
    public class DailyQuestPrefab
    {
        public DailyQuestType questType;
        public int killEnemy;
        public int passLevels;
        public int buyItems;
        public int earnMoney;
        public int openBoxes;
        public DailyQuestPrefab(DailyQuestType dailyQuestType, int _killEnemy, int _passLevels, int _buyItems, int _earnMoney, int _openBoxes)
        {
            questType = dailyQuestType;
            killEnemy = _killEnemy;
            passLevels = _passLevels;
            buyItems = _buyItems;
            earnMoney = _earnMoney;
            openBoxes = _openBoxes;
        }
    }

    public static List<DaysAndQuests> daysNQuestsList = new List<DaysAndQuests>();

    /// <summary>
    /// Restores saved counters (all zero by default) and rebuilds the difficulty tables; below
    /// LevelToShowDaily it returns before any of this, so questInit stays false and the tables stay
    /// empty.
    /// </summary>
    public static void SetDailyQuests(int _killedEnemies = 0, int _passedLevels = 0
        , int _itemsPurchased = 0, int _moneyEarned = 0, int _dayNumber = 0, int _openboxes = 0)
    {
        MainValues mainValues = GameObject.Find("GameManager").GetComponent<MainValues>();
        if (mainValues.MainLevel < mainValues.LevelToShowDaily)
        {
            return;
        }
        questsDictionary.Clear();
        if (questsDictionary.Count == 0)
        {
            //Easy
            questsDictionary.Add(DailyQuestType.Easy, new DailyQuestPrefab(DailyQuestType.Easy, 10, 3, 1, Mathf.RoundToInt((mainValues.CoinsForLevel* 1.5f)), 0));
            //Normal
            questsDictionary.Add(DailyQuestType.Normal, new DailyQuestPrefab(DailyQuestType.Normal, 25, 7, 2, Mathf.RoundToInt((mainValues.CoinsForLevel * 3f)), 0));
            //Hard
            questsDictionary.Add(DailyQuestType.Hard, new DailyQuestPrefab(DailyQuestType.Hard, 50, 12, 12, Mathf.RoundToInt((mainValues.CoinsForLevel * 10f)), 12));

            // Eight days that repeat a four-day cycle; day 1 (1, 2, 4) gives easy Kill, normal
            // PassLevel and hard EarnMoney.
            daysNQuestsList.Add(new DaysAndQuests(1, 1, 2, 4));
            daysNQuestsList.Add(new DaysAndQuests(2, 3, 1, 2));
            daysNQuestsList.Add(new DaysAndQuests(3, 4, 3, 1));
            daysNQuestsList.Add(new DaysAndQuests(4, 2, 4, 3));

            daysNQuestsList.Add(new DaysAndQuests(5, 1, 2, 4));
            daysNQuestsList.Add(new DaysAndQuests(6, 3, 1, 2));
            daysNQuestsList.Add(new DaysAndQuests(7, 4, 3, 1));
            daysNQuestsList.Add(new DaysAndQuests(8, 2, 4, 3));
        }
        killedEnemies = _killedEnemies;
        passedLevels = _passedLevels;
        itemsPurchased = _itemsPurchased;
        moneyEarned = _moneyEarned;
        todayNumber = _dayNumber;
        openBoxes = _openboxes;
        questInit = true;
    }
    public static void NextDayQuests()
    {
        questDayNumber++;
        // Wraps past the last schedule entry, so with eight entries index 7 goes back to 0.
        if (questDayNumber > daysNQuestsList.Count - 1)
        {
            questDayNumber = 0;
        }

        //Priz
        if ((MainValues.mainValues.LegendaryGunsQueue.Count != 0) &&(!todayPrizeReceived))
        {
            int itemOut = MainValues.mainValues.LegendaryGunsQueue.Dequeue();
            MainValues.mainValues.LegendaryGunsQueue.Enqueue(itemOut);
        }
        SetToZeroDailyQuests();
        // SetToZeroDailyQuests has just set todayNumber to today's date, so this records the day
        // the quests were built for.
        initQuestsForDay = todayNumber;
        Daily.showDailyWindowInLobby = true;
        todayPrizeReceived = false;
        // Persists the new day's quests and flags at once.
        MainValues.mainValues.gameObject.GetComponent<LoadSave>().SaveGame();

    }
    /// <summary>
    /// Resets every progress counter and rebuilds questsToDo for the schedule entry at
    /// questDayNumber.
    /// </summary>
    public static void SetToZeroDailyQuests()
    {
        Debug.Log("clean quests");
        MainValues mainValues = GameObject.Find("GameManager").GetComponent<MainValues>();
        killedEnemies = 0;
        passedLevels = 0;
        itemsPurchased = 0;
        moneyEarned = 0;
        openBoxes = 0;
        todayNumber = DateTime.Today.Day;
        questsToDo.Clear();
        todayPrizeReceived = false;
        if (daysNQuestsList[questDayNumber] == null)
        {
            questDayNumber = 0;
        }
        // The loop index doubles as the difficulty, so (DailyQuestType)i depends on Easy, Normal
        // and Hard keeping the values 0, 1 and 2.
        for (int i = 0; i < questsDictionary.Count; i++)
        {
            Quest q = new Quest();
            int qType = 0;
            if (i == 0)
            {
                qType = daysNQuestsList[questDayNumber].easyQuestNumber;
                // Prize is rounded to a multiple of ten; with CoinsForLevel 100 the three prizes
                // are 100, 180 (17.5 rounds to 18) and 250.
                q.prize = Mathf.RoundToInt(mainValues.CoinsForLevel / 10) * 10;

            }
            if (i == 1)
            {
                qType = daysNQuestsList[questDayNumber].normalQuestNumber;
                q.prize = Mathf.RoundToInt((mainValues.CoinsForLevel * 1.75f) / 10) * 10;
            }
            if (i == 2)
            {
                qType = daysNQuestsList[questDayNumber].hardQuestNumber;
                q.prize = Mathf.RoundToInt((mainValues.CoinsForLevel * 2.5f) / 10) * 10;
            }
            if (qType == 1)
            {
                q.questType = QuestType.Kill;
                q.valueToReach = questsDictionary[(DailyQuestType)(i)].killEnemy;
            }
            else if (qType == 2)
            {
                q.questType = QuestType.PassLevel;
                q.valueToReach = questsDictionary[(DailyQuestType)(i)].passLevels;
            }
            else if (qType == 3)
            {
                // Code 3 means Buy for easy and normal but OpenBoxes for hard; day 4 (2, 4, 3)
                // therefore gives hard an OpenBoxes target of 12.
                if (i != 2)
                {
                    q.questType = QuestType.Buy;
                    q.valueToReach = questsDictionary[(DailyQuestType)(i)].buyItems;
                }
                if (i == 2)
                {
                    q.questType = QuestType.OpenBoxes;
                    q.valueToReach = questsDictionary[(DailyQuestType)(i)].openBoxes;
                }
            }
            else
            {
                // Any code other than 1, 2 or 3 becomes EarnMoney; the schedule uses 4 for this.
                q.questType = QuestType.EarnMoney;
                q.valueToReach = questsDictionary[(DailyQuestType)(i)].earnMoney;
            }


            q.questId = i;
            questsToDo.Add(i, q);
        }
    }
    /// <summary>
    /// Decides between building the first quests and advancing to the next day, based on whether
    /// initQuestsForDay is still zero.
    /// </summary>
    public static void InitNewQuests()
    {
        if (initQuestsForDay == 0)
        {
            firstQuestLowTime = new DateTime();
            DateTime current = DateTime.Now;
            // At hour 23 the gap is 0, so the time is now plus 3 hours; at hour 22 the gap is 1,
            // so it is now plus 4 hours; at earlier hours it keeps the default value.
            if ((23 - current.Hour) < 1)
            {
                firstQuestLowTime = current.AddHours(3);
            } else if ((23 - current.Hour) < 2)
            {
                firstQuestLowTime = current.AddHours(4);
            }
            // Tables must exist before SetToZeroDailyQuests indexes them, so this order cannot be
            // swapped.
            SetDailyQuests();
            SetToZeroDailyQuests();
            initQuestsForDay = todayNumber;
        }
        else {
            firstQuestLowTime = new DateTime();
            NextDayQuests();
        }
        
    }

    public static void TryToUpdateDailyWindow()
    {
        // The window is found by object name and refreshed only when it is open in the current
        // scene.
        GameObject dailyWindow = GameObject.Find("DAYLY_window");
        if (dailyWindow != null)
        {
            dailyWindow.GetComponent<Daily>().UpdateQuestUI();
        }
    }
    public static void LogDailyQuests()
    {
        Debug.Log("Killed: " + killedEnemies);
        Debug.Log("passedLevels: " + passedLevels);
        Debug.Log("itemsPurchased: " + itemsPurchased);
        Debug.Log("moneyEarned: " + moneyEarned);
        Debug.Log("dayNumber: " + todayNumber);
    }
    public static void KilledEnemy()
    {
        killedEnemies++;
    }
    public static void PassedLevel()
    {
        passedLevels++;
    }
    public static void ItemPurchased()
    {
        itemsPurchased++;
    }
    public static void MoneyEarned(int addMoney)
    {
        moneyEarned += addMoney;
    }
    public static void BoxOpen()
    {
        openBoxes++;
    }
    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        mainValues = GameObject.Find("GameManager").GetComponent<MainValues>();
        UpdateQuestUI();

    }
    void Update()
    {
        if ((timeLeft.GetComponent<Text>().text != mainValues.DailyTimeLeft) )
        {
            // Rewrites the countdown label with a fixed prefix and MainValues' current time-left
            // text.
            timeLeft.GetComponent<Text>().text = "下次奖励 " + mainValues.DailyTimeLeft;
        }
    }

    /// <summary>
    /// Fills each quest row with its label, progress text, prize, buttons and bar, then reports how
    /// many quests are done to the main prize.
    /// </summary>
    public void UpdateQuestUI()
    {
        int doneQuests = 0;
        if (questsToDo.Count != 0)
        {
            //Updateing UI for each quest
            for (int i = 0; i < questsToDo.Count; i++)
            {
                bool questDone = false;
                int progress = 0;
                int target = 0;
                if (questsToDo[i].questType == QuestType.Kill)
                {
                    questUis[i].QuestName("杀死敌人");

                    // A counter at or past its target is clamped to the target, so the row reads
                    // 10/10 and not 13/10; the clamp changes the shared static counter itself.
                    if (killedEnemies >= questsToDo[i].valueToReach)
                    {
                        killedEnemies = questsToDo[i].valueToReach;
                        questDone = true;
                        doneQuests++;
                    }
                    questUis[i].QuestValueText(killedEnemies + "/" + questsToDo[i].valueToReach);
                    progress = killedEnemies;
                    target = questsToDo[i].valueToReach;

                }
                if (questsToDo[i].questType == QuestType.PassLevel)
                {
                    questUis[i].QuestName("完成关卡");

                    if (passedLevels >= questsToDo[i].valueToReach)
                    {
                        passedLevels = questsToDo[i].valueToReach;
                        questDone = true;
                        doneQuests++;
                    }
                    questUis[i].QuestValueText(passedLevels + "/" + questsToDo[i].valueToReach);
                    progress = passedLevels;
                    target = questsToDo[i].valueToReach;
                }
                if (questsToDo[i].questType == QuestType.Buy)
                {
                    questUis[i].QuestName("购买");

                    if (itemsPurchased >= questsToDo[i].valueToReach)
                    {
                        itemsPurchased = questsToDo[i].valueToReach;
                        questDone = true;
                        doneQuests++;
                    }
                    questUis[i].QuestValueText(itemsPurchased + "/" + questsToDo[i].valueToReach);
                    progress = itemsPurchased;
                    target = questsToDo[i].valueToReach;
                }
                if (questsToDo[i].questType == QuestType.EarnMoney)
                {
                    questUis[i].QuestName("获得金钱");

                    if (moneyEarned >= questsToDo[i].valueToReach)
                    {
                        moneyEarned = questsToDo[i].valueToReach;
                        questDone = true;
                        doneQuests++;
                    }
                    questUis[i].QuestValueText(moneyEarned + "/" + questsToDo[i].valueToReach);
                    progress = moneyEarned;
                    target = questsToDo[i].valueToReach;
                }
                if (questsToDo[i].questType == QuestType.OpenBoxes)
                {
                    questUis[i].QuestName("打开宝箱");

                    if (openBoxes >= questsToDo[i].valueToReach)
                    {
                        openBoxes = questsToDo[i].valueToReach;
                        questDone = true;
                        doneQuests++;
                    }
                    questUis[i].QuestValueText(openBoxes + "/" + questsToDo[i].valueToReach);
                    progress = openBoxes;
                    target = questsToDo[i].valueToReach;
                }
                questUis[i].SetPrizeText(questsToDo[i].prize.ToString());
                //Make visible Buttons
                if (questDone) { questUis[i].ShowClaimButton(); }
                else { questUis[i].ShowAdButton(); }

                // Claimed quests lose all buttons, whatever the previous step showed.
                if (questsToDo[i].claimed) { questUis[i].HideAllButtons(); }
                else
                {
                    questUis[i].ShowQuestUIDef();
                }
                // Percentage as a 0..1 fraction; forcing exactly 100 on progress == target keeps
                // float error, e.g. (100/7)*7 giving 99.99999, from leaving the bar short of full.
                float progressFloat = (100f / target) * progress;
                if (progress == target) { progressFloat = 100f; }
                questUis[i].SetProgressBar(progressFloat / 100);
            }
        }
        mainPrize.GetComponent<DailyMainPrize>().SetNumberOfDoneQuests(doneQuests);
    }
    /// <summary>
    /// Shows the lobby attention marker when any unclaimed quest has reached its target, and does
    /// nothing if the marker is not in the scene.
    /// </summary>
    public static void AttentionCheck()
    {
        GameObject attention = GameObject.Find("ATTENTION_Daily");
        if (attention == null)
            return;
        // Starts hidden so the marker clears once every finished quest is claimed.
        attention.GetComponent<Image>().enabled = false;
        for (int i = 0; i < questsToDo.Count; i++)
        {
            if ((questsToDo[i].questType == QuestType.Kill)&&(killedEnemies >= questsToDo[i].valueToReach) && (!questsToDo[i].claimed))
            {
                attention.GetComponent<Image>().enabled = true;
            }
            if ((questsToDo[i].questType == QuestType.Buy)&&(itemsPurchased >= questsToDo[i].valueToReach) && (!questsToDo[i].claimed))
            {
                attention.GetComponent<Image>().enabled = true;
            }
            if ((questsToDo[i].questType == QuestType.EarnMoney) && (moneyEarned >= questsToDo[i].valueToReach) && (!questsToDo[i].claimed))
            {
                attention.GetComponent<Image>().enabled = true;
            }
            if ((questsToDo[i].questType == QuestType.PassLevel) && (passedLevels >= questsToDo[i].valueToReach) && (!questsToDo[i].claimed))
            {
                attention.GetComponent<Image>().enabled = true;
            }
            if ((questsToDo[i].questType == QuestType.OpenBoxes) && (openBoxes >= questsToDo[i].valueToReach) && (!questsToDo[i].claimed))
            {
                attention.GetComponent<Image>().enabled = true;
            }
        }
        if (attention.GetComponent<Image>().enabled)
        {
            // Only turns the lobby flag on; nothing here turns it off.
            showDailyWindowInLobby = true;
        }
    }
    /// <summary>
    /// Result of the rewarded video started by SkipQuestAd, with value as the quest index; success
    /// fills that quest's counter to its target and saves.
    /// </summary>
    public void callback(bool isSuccess, int value)
    {
        if (isSuccess)
        {
            if (questsToDo[value].questType == QuestType.Kill)
            {
                killedEnemies = questsToDo[value].valueToReach;
            }
            if (questsToDo[value].questType == QuestType.Buy)
            {
                itemsPurchased = questsToDo[value].valueToReach;
            }
            if (questsToDo[value].questType == QuestType.EarnMoney)
            {
                moneyEarned = questsToDo[value].valueToReach;
            }
            if (questsToDo[value].questType == QuestType.PassLevel)
            {
                passedLevels = questsToDo[value].valueToReach;
            }
            if (questsToDo[value].questType == QuestType.OpenBoxes)
            {
                openBoxes = questsToDo[value].valueToReach;
            }
            // Analytics numbers quests from 1, so index 0 is sent as "1".
            AnalyticsAndAdsTelbetor.SendEvent("Video_quest_skip", (value + 1).ToString());
            UpdateQuestUI();

            gameManager.GetComponent<LoadSave>().SaveGame();
        }
        else
        {
            UpdateQuestUI();
        }

        // Hides the loading icon on both success and failure.
        mainValues.GetComponent<UIManager>().LoadingIcon(questUis[value].GetComponent<QuestUI>().questSkipButton.transform, false);
    }
    /// <summary>
    /// Shows a loading icon on the quest's skip button and requests a rewarded video, passing the
    /// quest index so callback can find the quest.
    /// </summary>
    public void SkipQuestAd(int questId)
    {
        mainValues.GetComponent<UIManager>().LoadingIcon(questUis[questId].GetComponent<QuestUI>().questSkipButton.transform, true);
        AReward.ADData adData = new AReward.ADData();
        adData.adtype = AReward.ADtype.Vides;
        adData.SuccessCallback = callback;
        adData.OperValue = questId;
        SDK.Instance.Video(adData);
    }
    /// <summary>
    /// Starts the coin animation and sends the analytics event before marking the quest claimed, so
    /// UpdateQuestUI will then hide its buttons.
    /// </summary>
    public void ClaimQuestPrize(int questId)
    {
        StartCoroutine(ClaimCoroutine(questsToDo[questId].prize, questUis[questId].GetMoneyStartPosition()));
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("num", (questId + 1).ToString());
        parameters.Add("type", questsToDo[questId].questType.ToString());
        AnalyticsAndAdsTelbetor.SendEvent("Quest_completed", parameters);
        questsToDo[questId].claimed = true;
        questUis[questId].HideAllButtons();
    }
    /// <summary>
    /// Splits the prize into coins spawned 0.07 s apart, doubling the coin weight on every pass
    /// after the fifth; e.g. 100 gives six 10s, one 20 and a last 20 from the remainder.
    /// </summary>
    private IEnumerator ClaimCoroutine(int prizeCoins, GameObject coinClaimStartPosition)
    {
        // A zero prize still spawns a single coin worth 1.
        if (prizeCoins == 0)
        {
            prizeCoins = 1;
        }
        int coinWeight = 10;
        int number = 0;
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
        // Only this remainder coin is added to the moneyEarned counter; the full-weight coins pass
        // their weight to MoneyMove.
        if (prizeCoins != 0)
        {
            InstantiateCoin(prizeCoins, coinClaimStartPosition.transform.position);
            MoneyEarned(prizeCoins);
        }
        gameManager.gameObject.GetComponent<UIManager>().UpdateCoinText();
        // Waits a second before saving, giving the coins time to move.
        yield return new WaitForSeconds(1f);
        gameManager.GetComponent<LoadSave>().SaveGame();
    }
    /// <summary>
    /// Spawns one coin from the Resources prefab under moneyLayer and gives it its weight, the game
    /// manager object and the collect point to fly to.
    /// </summary>
    private void InstantiateCoin(int coinWeight, Vector3 position)
    {
        GameObject money = (GameObject)Instantiate(Resources.Load("Evvadex/UI/Money"), moneyLayer.transform);
        money.transform.position = position;
        money.GetComponent<MoneyMove>().CoinWeight = coinWeight;
        money.GetComponent<MoneyMove>().SetGameManager = gameManager.transform.gameObject;
        money.GetComponent<MoneyMove>().CollectPoint = coinCollectPoint;
    }

}
