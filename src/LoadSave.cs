/*
 * Saves and restores the game's progress as one JSON document held in a single file under Unity's
 * persistent data path. PrepareData copies the live state from MainValues, GameManager and the
 * static Daily and DailyReward classes into a reused SavedData object. SaveGame turns that object
 * into JSON, XORs each character through EncryptDecrypt and writes the file. LoadGame reverses
 * those steps, upgrades older save versions, then writes every value back into the same places and
 * refreshes the player's gun, bullets and option toggles. When no file exists, ResetValues builds
 * the starting state instead, and ResetData deletes the file and PlayerPrefs before asking
 * GameManager to reload.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake must run before any public method here, because every one of them goes through the
/// gameManager and mainValues references it caches.
/// </summary>
public class LoadSave : MonoBehaviour
{
    [System.Serializable]
    class SavedData
    {
        /// <summary>
        /// Stamped from saveVersion on every save and compared with it on load to choose which
        /// migration steps run.
        /// </summary>
        public string version = "";
        public bool firstStart = true;

        public int mainLevel;
        public int standardLevelNumber;
        public int bossLevelNumber;
        public int numberOfLoops;
        public int stageLevel;
        /// <summary>
        /// These initializers are only the values of a fresh instance; once PrepareData has run,
        /// coinsForLevel holds the current StableCoinsForLevel.
        /// </summary>
        public int coinsForLevel = 10;
        public int coinsIncrement = 5;
        public int coins;
        private List<int> levelsToFillBox = new List<int>();
        public int fillBoxNumber;
        public int fillBoxFilled;
        public int lastFillPercent;
        public int keys;
        public bool firstChestBox = true;
        public int getKeyOnLevel;
        public int deathOnOneLevel;
        public bool isSoundOn = true;
        public bool isVibroOn = true;

        /// <summary>
        /// Queue contents are kept as lists in dequeue order, so the first element is the next item
        /// the queue hands out.
        /// </summary>
        public List<int> epicGunsQueue = new List<int>();
        public List<int> epicBulletsQueue = new List<int>();
        public List<int> legendaryGunsQueue = new List<int>();
        public List<int> legendaryBulletsQueue = new List<int>();
        public int lastGunPrice;
        public int lastBulletPrice;

        /// <summary>
        /// Each list holds the transform names of the items that are open in one tier, and the
        /// matching active string holds the name of the item in use, or an empty string when none
        /// is active.
        /// </summary>
        public List<string> classicGunsList = new List<string>();
        public string activeClassicGun = "";

        public List<string> epicGunsList = new List<string>();
        public string activeEpicGun = "";

        public List<string> legendaryGunsList = new List<string>();
        public string activeLegendaryGun = "";

        public List<string> classicBulletsList = new List<string>();
        public string activeClassicBullet = "";

        public List<string> epicBulletsList = new List<string>();
        public string activeEpicBullet = "";

        public List<string> legendaryBulletsList = new List<string>();
        public string activeLegendaryBullet = "";

        public int dayNumber;
        public int killedEnemies;
        public int passedLevels;
        public int itemsPurchased;
        public int moneyEarned;
        public int openBoxes;
        public int initQuestsForDay;
        public bool todayPrizeReceived;
        public bool noAds;

        /// <summary>
        /// The three daily quests are flattened into numbered field groups; each quest type is the
        /// integer value of the Daily.QuestType enum.
        /// </summary>
        public int questDay;
        public string firstQuestLowTime;
        public int quest1Type;
        public int quest1id;
        public int quest1valueToReach;
        public int quest1prize;
        public bool quest1claimed;

        public int quest2Type;
        public int quest2id;
        public int quest2valueToReach;
        public int quest2prize;
        public bool quest2claimed;

        public int quest3Type;
        public int quest3id;
        public int quest3valueToReach;
        public int quest3prize;
        public bool quest3claimed;

        public int moneyPercent = 100;
        public int powerPercent = 100;
        public int moneyUpgradePrice = 100;
        public int powerUpgradePrice = 100;
        public int notEnoughMoneyCount;
        public int moneyUpgradeLevel;
        public int powerUpgradelevel;
        public bool wasShowmRateUs = false;
        public int whenToShowRateUs = 6;

        /// <summary>
        /// The three reward times are stored as strings made by DateTime.ToString and are read back
        /// with DateTime.Parse.
        /// </summary>
        public string firstDay;
        public string secondDay;
        public string thirdDay;
        public bool dayOnePrizeRecieved;
        public bool dayTwoPrizeRecieved;
        public bool dayThreePrizeRecieved;
        public bool dayOnePrizeShown;
        public bool dayTwoPrizeShown;
        public bool dayThreePrizeShown;
        public int worldId;
        public int countFreeNoADs;
        public bool isFreeNoADs;

        /// <summary>
        /// Copied element by element in both directions so the saved lists keep the same order as
        /// those in MainValues.
        /// </summary>
        public List<bool> claimPrize = new List<bool>();
        public List<float> claimPrizeSize = new List<float>();
    }

    /// <summary>
    /// Shared by every EncryptDecrypt call; a file written with one value of key can only be read
    /// back with that same value.
    /// </summary>
    static int key = 129;

    /// <summary>
    /// Receives the restored sound and vibration states so the options screen shows them after a
    /// load or reset.
    /// </summary>
    [SerializeField] private OptionsUI options;

    /// <summary>
    /// One instance is reused for every save, so any field PrepareData does not overwrite keeps the
    /// value it held before, whether from an earlier save or from its initializer.
    /// </summary>
    [SerializeField] SavedData savedData = new SavedData();

    private GameManager gameManager;

    private MainValues mainValues;

    /// <summary>
    /// Compared to the stored version as a string, so a file is migrated whenever the two strings
    /// differ.
    /// </summary>
    private string saveVersion = "8";

    void Awake()
    {
        // Needs a scene object named exactly "GameManager"; without one, Find returns null and the
        // GetComponent call throws, and MainValues must sit on that same object.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        mainValues = gameManager.gameObject.GetComponent<MainValues>();
    }

    /// <summary>
    /// Copies the current game state into savedData field by field; SaveGame calls it right before
    /// serializing, so the file reflects the state at that moment.
    /// </summary>
    void PrepareData()
    {
        savedData.version = saveVersion;
        savedData.firstStart = gameManager.FirstStart;

        // The lists are cleared first because savedData is reused; without this, each save would
        // append another copy of the queues.
        savedData.epicBulletsQueue.Clear();
        savedData.epicGunsQueue.Clear();

        savedData.legendaryGunsQueue.Clear();
        savedData.legendaryBulletsQueue.Clear();

        // A Queue cannot be read by index, so each queue is drained into the list and then
        // refilled from it. For a queue holding 3, 1, 2 the list becomes 3, 1, 2 and the queue
        // ends up holding 3, 1, 2 again, in the same order.
        while (mainValues.EpicGunsQueue.Count != 0)
        {
            savedData.epicGunsQueue.Add(mainValues.EpicGunsQueue.Dequeue());
        }
        for (int i = 0; i < savedData.epicGunsQueue.Count; i++)
        {
            mainValues.EpicGunsQueue.Enqueue(savedData.epicGunsQueue[i]);
        }

        while (mainValues.EpicBulletsQueue.Count != 0)
        {
            savedData.epicBulletsQueue.Add(mainValues.EpicBulletsQueue.Dequeue());
        }
        for (int i = 0; i < savedData.epicBulletsQueue.Count; i++)
        {
            mainValues.EpicBulletsQueue.Enqueue(savedData.epicBulletsQueue[i]);
        }


        while (mainValues.LegendaryGunsQueue.Count != 0)
        {
            savedData.legendaryGunsQueue.Add(mainValues.LegendaryGunsQueue.Dequeue());
        }
        for (int i = 0; i < savedData.legendaryGunsQueue.Count; i++)
        {
            mainValues.LegendaryGunsQueue.Enqueue(savedData.legendaryGunsQueue[i]);
        }

        while (mainValues.LegendaryBulletsQueue.Count != 0)
        {
            savedData.legendaryBulletsQueue.Add(mainValues.LegendaryBulletsQueue.Dequeue());
        }
        for (int i = 0; i < savedData.legendaryBulletsQueue.Count; i++)
        {
            mainValues.LegendaryBulletsQueue.Enqueue(savedData.legendaryBulletsQueue[i]);
        }

        // Active names are blanked before the scan so a tier with no active item saves an empty
        // string rather than the name from an earlier save.
        savedData.activeClassicGun = "";
        savedData.activeEpicGun = "";
        savedData.activeLegendaryGun = "";

        savedData.activeClassicBullet = "";
        savedData.activeEpicBullet = "";
        savedData.activeLegendaryBullet = "";

        savedData.classicGunsList.Clear();
        savedData.epicGunsList.Clear();
        savedData.legendaryGunsList.Clear();
        savedData.classicBulletsList.Clear();
        savedData.epicBulletsList.Clear();
        savedData.legendaryBulletsList.Clear();

        // One index walks the classic and epic gun and bullet lists together, so the epic lists
        // and the classic bullet list must be at least as long as the classic gun list; LoadGame
        // and ResetValues build each with nine entries.
        for (int i = 0; i < mainValues.ClassicGunsList.Count; i++)
        {
            if (mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemOpen)
            {
                savedData.classicGunsList.Add(mainValues.ClassicGunsList[i].transform.name);
                // If several items in one list were marked active, the one with the highest index
                // is what gets saved.
                if (mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemActive)
                {
                    savedData.activeClassicGun = mainValues.ClassicGunsList[i].transform.name;
                }
            }

            if (mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemOpen)
            {
                savedData.epicGunsList.Add(mainValues.EpicGunsList[i].transform.name);
                if (mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemActive)
                {
                    savedData.activeEpicGun = mainValues.EpicGunsList[i].transform.name;
                }
            }

            if (mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemOpen)
            {
                savedData.classicBulletsList.Add(mainValues.ClassicBulletsList[i].transform.name);
                if (mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemActive)
                {
                    savedData.activeClassicBullet = mainValues.ClassicBulletsList[i].transform.name;
                }
            }

            if (mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemOpen)
            {
                savedData.epicBulletsList.Add(mainValues.EpicBulletsList[i].transform.name);
                if (mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemActive)
                {
                    savedData.activeEpicBullet = mainValues.EpicBulletsList[i].transform.name;
                }
            }
        }

        // The legendary bullet list is indexed by the legendary gun loop, so both must have the
        // same length.
        for (int i = 0; i < mainValues.LegendaryGunsList.Count; i++)
        {
            if (mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemOpen)
            {
                savedData.legendaryGunsList.Add(mainValues.LegendaryGunsList[i].transform.name);
                if (mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemActive)
                {
                    savedData.activeLegendaryGun = mainValues.LegendaryGunsList[i].transform.name;
                }
            }

            if (mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemOpen)
            {
                savedData.legendaryBulletsList.Add(mainValues.LegendaryBulletsList[i].transform.name);
                if (mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemActive)
                {
                    savedData.activeLegendaryBullet = mainValues.LegendaryBulletsList[i].transform.name;
                }
            }
        }

        savedData.mainLevel = mainValues.MainLevel;
        savedData.standardLevelNumber = mainValues.StandardLevelNumber;
        savedData.bossLevelNumber = mainValues.BossLevelNumber;
        savedData.numberOfLoops = mainValues.NumberOfLoops;
        savedData.stageLevel = mainValues.StageLevel;
        savedData.coins = mainValues.Coins;
        // The base StableCoinsForLevel is stored, not the derived CoinsForLevel; LoadGame
        // recomputes the derived value from this and MoneyPercent.
        savedData.coinsForLevel = mainValues.StableCoinsForLevel;
        savedData.fillBoxNumber = mainValues.FillBoxNumber;
        savedData.fillBoxFilled = mainValues.FillBoxFilled;
        savedData.lastFillPercent = mainValues.LastFillPercent;
        savedData.keys = mainValues.Keys;
        savedData.deathOnOneLevel = mainValues.DeathOnOneLevel;
        savedData.lastBulletPrice = mainValues.LastBulletPrice;
        savedData.lastGunPrice = mainValues.LastGunPrice;
        savedData.firstChestBox = mainValues.FirstChestBox;
        savedData.getKeyOnLevel = mainValues.GetKeyOnLevel;
        savedData.isSoundOn = mainValues.IsSoundOn;
        savedData.isVibroOn = mainValues.IsVibroOn;

        // These counters live in static fields of Daily, so they are read directly from the class
        // rather than through an instance.
        savedData.killedEnemies = Daily.killedEnemies;
        savedData.passedLevels = Daily.passedLevels;
        savedData.itemsPurchased = Daily.itemsPurchased;
        savedData.moneyEarned = Daily.moneyEarned;
        savedData.dayNumber = Daily.todayNumber;
        savedData.openBoxes = Daily.openBoxes;
        savedData.initQuestsForDay = Daily.initQuestsForDay;
        savedData.todayPrizeReceived = Daily.todayPrizeReceived;
        savedData.noAds = mainValues.NoAds;
        savedData.questDay = Daily.questDayNumber;
        // Stored through ToString so that LoadGame can rebuild it with DateTime.Parse.
        savedData.firstQuestLowTime = Daily.firstQuestLowTime.ToString();
        // Quests are written only when questsToDo is not empty, and then entries 0, 1 and 2 must
        // all exist. When it is empty, the quest fields keep whatever savedData already held.
        if (Daily.questsToDo.Count != 0)
        {
            savedData.quest1id = Daily.questsToDo[0].questId;
            savedData.quest1Type = (int)Daily.questsToDo[0].questType;
            savedData.quest1valueToReach = Daily.questsToDo[0].valueToReach;
            savedData.quest1prize = Daily.questsToDo[0].prize;
            savedData.quest1claimed = Daily.questsToDo[0].claimed;

            savedData.quest2id = Daily.questsToDo[1].questId;
            savedData.quest2Type = (int)Daily.questsToDo[1].questType;
            savedData.quest2valueToReach = Daily.questsToDo[1].valueToReach;
            savedData.quest2prize = Daily.questsToDo[1].prize;
            savedData.quest2claimed = Daily.questsToDo[1].claimed;

            savedData.quest3id = Daily.questsToDo[2].questId;
            savedData.quest3Type = (int)Daily.questsToDo[2].questType;
            savedData.quest3valueToReach = Daily.questsToDo[2].valueToReach;
            savedData.quest3prize = Daily.questsToDo[2].prize;
            savedData.quest3claimed = Daily.questsToDo[2].claimed;
        }

        savedData.moneyPercent = mainValues.MoneyPercent;
        savedData.powerPercent = mainValues.PowerPercent;
        savedData.moneyUpgradePrice = mainValues.MoneyUpgradePrice;
        savedData.powerUpgradePrice = mainValues.PowerUpgradePrice;
        savedData.notEnoughMoneyCount = mainValues.NotEnoughMoneyCount;
        savedData.moneyUpgradeLevel = mainValues.MoneyUpgradeLevel;
        savedData.powerUpgradelevel = mainValues.PowerUpgradelevel;
        // The saved field name is spelled differently from the MainValues property, and LoadGame
        // reads the same field name back.
        savedData.wasShowmRateUs = mainValues.WasShownRateUs;
        savedData.whenToShowRateUs = mainValues.WhenToShowRateUs;

        // Each reward time is turned into text here and parsed back on load.
        savedData.firstDay = DailyReward.firstDay.ToString();
        savedData.secondDay = DailyReward.secondDay.ToString();
        savedData.thirdDay = DailyReward.thirdDay.ToString();
        savedData.dayOnePrizeRecieved = DailyReward.dayOnePrizeRecieved;
        savedData.dayTwoPrizeRecieved = DailyReward.dayTwoPrizeRecieved;
        savedData.dayThreePrizeRecieved = DailyReward.dayThreePrizeRecieved;
        savedData.dayOnePrizeShown = DailyReward.dayOnePrizeShown;
        savedData.dayTwoPrizeShown = DailyReward.dayTwoPrizeShown;
        savedData.dayThreePrizeShown = DailyReward.dayThreePrizeShown;

        savedData.worldId = mainValues.WorldId;

        savedData.countFreeNoADs = mainValues.CountFreeNoADs;
        savedData.isFreeNoADs = mainValues.IsFreeNoADs;

        // Cleared before copying, so the saved list matches the current one exactly rather than
        // growing with each save.
        savedData.claimPrize.Clear();
        for (int i = 0; i < mainValues.ClaimPrize.Count; i++)
        {
            savedData.claimPrize.Add(mainValues.ClaimPrize[i]);
        }

        savedData.claimPrizeSize.Clear();
        for (int i = 0; i < mainValues.ClaimPrizeSize.Count; i++)
        {
            savedData.claimPrizeSize.Add(mainValues.ClaimPrizeSize[i]);
        }
    }

    /// <summary>
    /// The order matters: PrepareData refreshes savedData, ToJson serializes it, EncryptDecrypt
    /// scrambles the text, and WriteAllText replaces any existing file in full.
    /// </summary>
    public void SaveGame()
    {
        Debug.Log("Game Saved");

        PrepareData();

        string jsonString = JsonUtility.ToJson(savedData);
        jsonString = EncryptDecrypt(jsonString);
        File.WriteAllText(Application.persistentDataPath + "/SavedData.sav", jsonString);
    }

    /// <summary>
    /// Restores the state written by SaveGame, or falls back to ResetValues when the save file does
    /// not exist.
    /// </summary>
    public void LoadGame()
    {
        Debug.Log("Game Loaded");
        if (File.Exists(Application.persistentDataPath + "/SavedData.sav"))
        {
            string jsonString = File.ReadAllText(Application.persistentDataPath + "/SavedData.sav");
            // The same XOR routine that scrambled the text on save restores the JSON here.
            jsonString = EncryptDecrypt(jsonString);
            SavedData data = JsonUtility.FromJson<SavedData>(jsonString);

            // Migration from older saves. Each step runs for its own version and every older one,
            // so an old save gets all the later steps too. They run before the values below are
            // applied, so the added data flows into the normal restore path.
            if (data.version != saveVersion)
            {
                if (data.version == "5")
                {
                    if (PlayerPrefs.HasKey("Init Daily Reward"))
                        PlayerPrefs.DeleteKey("Init Daily Reward");
                }
                // Saves from version 6 or older leave a PlayerPrefs flag for the code that reads it
                // on the next check.
                if (data.version == "5" || data.version == "6")
                    PlayerPrefs.SetString("updateDailyQuests", "true");
                // Saves from version 7 or older get queue entries 6, 7 and 8 appended to both
                // legendary queues, after whatever order they already held.
                if (data.version == "5" || data.version == "6" || data.version == "7")
                {
                    for (int i = 6; i < 9; i++)
                    {
                        data.legendaryGunsQueue.Add(i);
                        data.legendaryBulletsQueue.Add(i);
                    }
                }
            }

            // Everything from here on writes into GameManager, MainValues, Daily and DailyReward,
            // so the loaded file replaces the current session state.
            gameManager.FirstStart = data.firstStart;

            // The live queues are emptied first so that loading more than once in a session does
            // not stack entries behind the old ones.
            mainValues.EpicBulletsQueue.Clear();
            mainValues.EpicGunsQueue.Clear();

            mainValues.LegendaryGunsQueue.Clear();
            mainValues.LegendaryBulletsQueue.Clear();

            // Entries are enqueued in list order, which gives back the dequeue order that
            // PrepareData saved.
            for (int i = 0; i < data.epicGunsQueue.Count; i++)
            {
                mainValues.EpicGunsQueue.Enqueue(data.epicGunsQueue[i]);
            }
            for (int i = 0; i < data.epicBulletsQueue.Count; i++)
            {
                mainValues.EpicBulletsQueue.Enqueue(data.epicBulletsQueue[i]);
            }

            for (int i = 0; i < data.legendaryGunsQueue.Count; i++)
            {
                mainValues.LegendaryGunsQueue.Enqueue(data.legendaryGunsQueue[i]);
            }
            for (int i = 0; i < data.legendaryBulletsQueue.Count; i++)
            {
                mainValues.LegendaryBulletsQueue.Enqueue(data.legendaryBulletsQueue[i]);
            }

            // The shop lists are rebuilt from resources named with suffixes 1 to 9, which gives
            // nine prefabs per list; every one of those assets must exist, because the loops below
            // call GetComponent on each entry.
            mainValues.ClassicGunsList.Clear();
            mainValues.ClassicBulletsList.Clear();
            mainValues.EpicGunsList.Clear();
            mainValues.EpicBulletsList.Clear();
            mainValues.LegendaryGunsList.Clear();
            mainValues.LegendaryBulletsList.Clear();
            for (int i = 1; i < 10; i++)
            {
                mainValues.ClassicGunsList.Add(Resources.Load("Evvadex/ShopItems/Guns/Classic/Cannon_classic_" + i) as GameObject);
                mainValues.EpicGunsList.Add(Resources.Load("Evvadex/ShopItems/Guns/Epic/Cannon_epic_" + i) as GameObject);

                mainValues.ClassicBulletsList.Add(Resources.Load("Evvadex/ShopItems/Rockets/Classic/Rocket_classic_" + i) as GameObject);
                mainValues.EpicBulletsList.Add(Resources.Load("Evvadex/ShopItems/Rockets/Epic/Rocket_epic_" + i) as GameObject);

                mainValues.LegendaryGunsList.Add(Resources.Load("Evvadex/ShopItems/Guns/Legendary/Cannon_legendary_" + i) as GameObject);
                mainValues.LegendaryBulletsList.Add(Resources.Load("Evvadex/ShopItems/Rockets/Legendary/Rocket_legendary_" + i) as GameObject);
            }

            // Each legendary item is first closed and deactivated, then reopened only if its
            // transform name is in the saved list. Names must therefore match between save and
            // load, and a renamed prefab loads as closed.
            for (int i = 0; i < mainValues.LegendaryGunsList.Count; i++)
            {
                mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemOpen = false;
                mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemActive = false;

                mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemOpen = false;
                mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemActive = false;

                if (data.legendaryGunsList.Contains(mainValues.LegendaryGunsList[i].transform.name))
                {
                    mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemOpen = true;
                    if (data.activeLegendaryGun == mainValues.LegendaryGunsList[i].transform.name)
                    {
                        mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemActive = true;
                        // Equips the saved active legendary gun on the player as soon as it is
                        // found.
                        gameManager.GetPlayer.GetComponent<Player>().ChangeGuns(mainValues.LegendaryGunsList[i]);
                    }
                }

                if (data.legendaryBulletsList.Contains(mainValues.LegendaryBulletsList[i].transform.name))
                {
                    mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemOpen = true;
                    if (data.activeLegendaryBullet == mainValues.LegendaryBulletsList[i].transform.name)
                    {
                        mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemActive = true;
                        // Equips the saved active legendary bullets on the player as soon as they
                        // are found.
                        gameManager.GetPlayer.GetComponent<Player>().ChangeBullets(mainValues.LegendaryBulletsList[i]);
                    }
                }
            }
            // The classic and epic gun and bullet lists share this one index, just as in
            // PrepareData. Because this loop runs after the legendary one, its ChangeGuns and
            // ChangeBullets calls come later, and within each index the epic call follows the
            // classic one.
            for (int i = 0; i < mainValues.ClassicGunsList.Count; i++)
            {
                mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemOpen = false;
                mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemActive = false;

                mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemOpen = false;
                mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemActive = false;

                mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemOpen = false;
                mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemActive = false;

                mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemOpen = false;
                mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemActive = false;

                if (data.classicGunsList.Contains(mainValues.ClassicGunsList[i].transform.name))
                {
                    mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemOpen = true;
                    if (data.activeClassicGun == mainValues.ClassicGunsList[i].transform.name)
                    {
                        mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemActive = true;
                        gameManager.GetPlayer.GetComponent<Player>().ChangeGuns(mainValues.ClassicGunsList[i]);
                    }
                }

                if (data.epicGunsList.Contains(mainValues.EpicGunsList[i].transform.name))
                {
                    mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemOpen = true;
                    if (data.activeEpicGun == mainValues.EpicGunsList[i].transform.name)
                    {
                        mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemActive = true;
                        gameManager.GetPlayer.GetComponent<Player>().ChangeGuns(mainValues.EpicGunsList[i]);
                    }
                }

                if (data.classicBulletsList.Contains(mainValues.ClassicBulletsList[i].transform.name))
                {
                    mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemOpen = true;
                    if (data.activeClassicBullet == mainValues.ClassicBulletsList[i].transform.name)
                    {
                        mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemActive = true;
                        gameManager.GetPlayer.GetComponent<Player>().ChangeBullets(mainValues.ClassicBulletsList[i]);
                    }
                }

                if (data.epicBulletsList.Contains(mainValues.EpicBulletsList[i].transform.name))
                {
                    mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemOpen = true;
                    if (data.activeEpicBullet == mainValues.EpicBulletsList[i].transform.name)
                    {
                        mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemActive = true;
                        gameManager.GetPlayer.GetComponent<Player>().ChangeBullets(mainValues.EpicBulletsList[i]);
                    }
                }
            }

            // Plain values are copied back unchanged; derived ones, such as CoinsForLevel below,
            // are computed only after every value they depend on has been restored.
            mainValues.MainLevel = data.mainLevel;
            mainValues.StandardLevelNumber = data.standardLevelNumber;
            mainValues.BossLevelNumber = data.bossLevelNumber;
            mainValues.NumberOfLoops = data.numberOfLoops;
            mainValues.StageLevel = data.stageLevel;
            mainValues.Coins = data.coins;
            mainValues.StableCoinsForLevel = data.coinsForLevel;
            mainValues.FillBoxNumber = data.fillBoxNumber;
            mainValues.FillBoxFilled = data.fillBoxFilled;
            mainValues.LastFillPercent = data.lastFillPercent;
            mainValues.Keys = data.keys;
            mainValues.DeathOnOneLevel = data.deathOnOneLevel;
            mainValues.LastBulletPrice = data.lastBulletPrice;
            mainValues.LastGunPrice = data.lastGunPrice;
            mainValues.FirstChestBox = data.firstChestBox;
            mainValues.GetKeyOnLevel = data.getKeyOnLevel;
            mainValues.IsSoundOn = data.isSoundOn;
            mainValues.IsVibroOn = data.isVibroOn;
            // The option toggles are refreshed from the just-restored values so the UI matches the
            // loaded state.
            options.SetSoundState(mainValues.IsSoundOn);
            options.SetVibroState(mainValues.IsVibroOn);

            // The quest collection is cleared first so the three Add calls below start from an
            // empty set and fill keys 0, 1 and 2.
            Daily.questsToDo.Clear();
            Daily.questDayNumber = data.questDay;
            // The stored text has to be something DateTime.Parse accepts; PrepareData writes it
            // with ToString.
            Daily.firstQuestLowTime = System.DateTime.Parse(data.firstQuestLowTime);
            Daily.Quest quest1 = new Daily.Quest();
            quest1.questId = data.quest1id;
            // The stored integer is cast straight back to the enum, so the enum's numeric values
            // must stay the same between saves.
            quest1.questType = (Daily.QuestType)data.quest1Type;
            quest1.valueToReach = data.quest1valueToReach;
            quest1.prize = data.quest1prize;
            quest1.claimed = data.quest1claimed;
            Daily.questsToDo.Add(0, quest1);

            Daily.Quest quest2 = new Daily.Quest();
            quest2.questId = data.quest2id;
            quest2.questType = (Daily.QuestType)data.quest2Type;
            quest2.valueToReach = data.quest2valueToReach;
            quest2.prize = data.quest2prize;
            quest2.claimed = data.quest2claimed;
            Daily.questsToDo.Add(1, quest2);

            Daily.Quest quest3 = new Daily.Quest();
            quest3.questId = data.quest3id;
            quest3.questType = (Daily.QuestType)data.quest3Type;
            quest3.valueToReach = data.quest3valueToReach;
            quest3.prize = data.quest3prize;
            quest3.claimed = data.quest3claimed;
            Daily.questsToDo.Add(2, quest3);

            // The daily counters go through SetDailyQuests, and only after that call are
            // initQuestsForDay and todayPrizeReceived assigned.
            Daily.SetDailyQuests(data.killedEnemies, data.passedLevels, data.itemsPurchased,
                data.moneyEarned, data.dayNumber, data.openBoxes);
            Daily.initQuestsForDay = data.initQuestsForDay;
            Daily.todayPrizeReceived = data.todayPrizeReceived;

            mainValues.NoAds = data.noAds;
            // The banner is hidden only when NoAds is true; when it is false nothing is called
            // here.
            if(mainValues.NoAds)
                AnalyticsAndAdsTelbetor.HideBanner();

            mainValues.MoneyPercent = data.moneyPercent;
            mainValues.PowerPercent = data.powerPercent;
            mainValues.MoneyUpgradePrice = data.moneyUpgradePrice;
            mainValues.PowerUpgradePrice = data.powerUpgradePrice;
            mainValues.NotEnoughMoneyCount = data.notEnoughMoneyCount;
            mainValues.MoneyUpgradeLevel = data.moneyUpgradeLevel;
            mainValues.PowerUpgradelevel = data.powerUpgradelevel;

            mainValues.WasShownRateUs = data.wasShowmRateUs;
            mainValues.WhenToShowRateUs = data.whenToShowRateUs;
            
            // The per-level coin reward is the base value scaled by MoneyPercent. For example, a
            // base of 10 with MoneyPercent 130 gives 10 × 1.3 = 13, and a MoneyPercent of 100
            // leaves the base unchanged.
            mainValues.CoinsForLevel = Mathf.RoundToInt(mainValues.StableCoinsForLevel * (0.01f * mainValues.MoneyPercent));

            // All three reward times are parsed from the strings PrepareData wrote.
            DailyReward.firstDay = System.DateTime.Parse(data.firstDay);
            DailyReward.secondDay = System.DateTime.Parse(data.secondDay);
            DailyReward.thirdDay = System.DateTime.Parse(data.thirdDay);
            DailyReward.dayOnePrizeRecieved = data.dayOnePrizeRecieved;
            DailyReward.dayTwoPrizeRecieved = data.dayTwoPrizeRecieved;
            DailyReward.dayThreePrizeRecieved = data.dayThreePrizeRecieved;
            DailyReward.dayOnePrizeShown = data.dayOnePrizeShown;
            DailyReward.dayTwoPrizeShown = data.dayTwoPrizeShown;
            DailyReward.dayThreePrizeShown = data.dayThreePrizeShown;

            mainValues.WorldId = data.worldId;

            mainValues.CountFreeNoADs = data.countFreeNoADs;
            mainValues.IsFreeNoADs = data.isFreeNoADs;

            // Cleared before copying so the restored list matches the saved one exactly.
            mainValues.ClaimPrize.Clear();
            for (int i = 0; i < data.claimPrize.Count; i++)
            {
                mainValues.ClaimPrize.Add(data.claimPrize[i]);
            }

            mainValues.ClaimPrizeSize.Clear();
            for (int i = 0; i < data.claimPrizeSize.Count; i++)
            {
                mainValues.ClaimPrizeSize.Add(data.claimPrizeSize[i]);
            }
        }
        else
        {
            // A missing file is treated as a first run, and the starting state is built instead.
            ResetValues();
        }
    }

    /// <summary>
    /// Builds the starting state: it fills the shop lists, seeds empty queues, closes every item
    /// except the first classic gun and first classic bullet, and sets counters, prices and reward
    /// data to their initial values.
    /// </summary>
    public void ResetValues()
    {
        Debug.Log("Reset game");

        // Loads the same nine-per-tier prefabs as LoadGame, but adds them to the lists without
        // clearing them first.
        for (int i = 1; i < 10; i++)
        {
            mainValues.ClassicGunsList.Add(Resources.Load("Evvadex/ShopItems/Guns/Classic/Cannon_classic_" + i) as GameObject);
            mainValues.EpicGunsList.Add(Resources.Load("Evvadex/ShopItems/Guns/Epic/Cannon_epic_" + i) as GameObject);

            mainValues.ClassicBulletsList.Add(Resources.Load("Evvadex/ShopItems/Rockets/Classic/Rocket_classic_" + i) as GameObject);
            mainValues.EpicBulletsList.Add(Resources.Load("Evvadex/ShopItems/Rockets/Epic/Rocket_epic_" + i) as GameObject);

            mainValues.LegendaryGunsList.Add(Resources.Load("Evvadex/ShopItems/Guns/Legendary/Cannon_legendary_" + i) as GameObject);
            mainValues.LegendaryBulletsList.Add(Resources.Load("Evvadex/ShopItems/Rockets/Legendary/Rocket_legendary_" + i) as GameObject);
        }

        // Both epic queues are seeded only when the epic gun queue is empty, with indices 0 to 8
        // in ascending order, one per loaded epic gun.
        if (mainValues.EpicGunsQueue.Count == 0)
        {
            for (int i = 0; i < mainValues.EpicGunsList.Count; i++)
            {
                mainValues.EpicGunsQueue.Enqueue(i);
                mainValues.EpicBulletsQueue.Enqueue(i);
            }
        }
        // The legendary queues follow the same rule, based on whether the legendary gun queue is
        // empty.
        if (mainValues.LegendaryGunsQueue.Count == 0)
        {
            for (int i = 0; i < mainValues.LegendaryGunsList.Count; i++)
            {
                mainValues.LegendaryGunsQueue.Enqueue(i);
                mainValues.LegendaryBulletsQueue.Enqueue(i);
            }
        }

        // Classic and epic items share one index here as well, so their lists must be the same
        // length.
        for (int i = 0; i < mainValues.ClassicGunsList.Count; i++)
        {
            mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemOpen = false;
            mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemActive = false;

            mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemOpen = false;
            mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemActive = false;

            mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemOpen = false;
            mainValues.ClassicBulletsList[i].GetComponent<ShopItem>().ItemActive = false;

            mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemOpen = false;
            mainValues.EpicBulletsList[i].GetComponent<ShopItem>().ItemActive = false;
        }

        for (int i = 0; i < mainValues.LegendaryGunsList.Count; i++)
        {
            mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemOpen = false;
            mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemActive = false;

            mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemOpen = false;
            mainValues.LegendaryBulletsList[i].GetComponent<ShopItem>().ItemActive = false;
        }

        // Entry 0 of the classic guns and of the classic bullets is the only item left open and
        // active, and the player is equipped with both.
        mainValues.ClassicGunsList[0].GetComponent<ShopItem>().ItemOpen = true;
        mainValues.ClassicGunsList[0].GetComponent<ShopItem>().ItemActive = true;
        gameManager.GetPlayer.GetComponent<Player>().ChangeGuns(mainValues.ClassicGunsList[0]);

        mainValues.ClassicBulletsList[0].GetComponent<ShopItem>().ItemOpen = true;
        mainValues.ClassicBulletsList[0].GetComponent<ShopItem>().ItemActive = true;
        gameManager.GetPlayer.GetComponent<Player>().ChangeBullets(mainValues.ClassicBulletsList[0]);

        mainValues.MainLevel = 0;
        mainValues.StandardLevelNumber = 0;
        mainValues.BossLevelNumber = 0;
        mainValues.NumberOfLoops = 0;
        mainValues.StageLevel = 0;
        mainValues.Coins = 0;
        // Ten matches the coinsForLevel initializer in SavedData.
        mainValues.StableCoinsForLevel = 10;
        mainValues.FillBoxNumber = 0;
        mainValues.FillBoxFilled = 0;
        mainValues.Keys = 0;
        mainValues.DeathOnOneLevel = 0;
        mainValues.LastBulletPrice = 0;
        mainValues.LastGunPrice = 0;
        mainValues.FirstChestBox = true;
        mainValues.IsSoundOn = true;
        mainValues.IsVibroOn = true;
        options.SetSoundState(mainValues.IsSoundOn);
        options.SetVibroState(mainValues.IsVibroOn);

        Daily.questDayNumber = 0;
        Daily.firstQuestLowTime = new System.DateTime();
        Daily.killedEnemies = 0;
        Daily.passedLevels = 0;
        Daily.itemsPurchased = 0;
        Daily.moneyEarned = 0;
        Daily.todayNumber = 0;
        Daily.openBoxes = 0;
        Daily.initQuestsForDay = 0;
        Daily.todayPrizeReceived = false;
        
        mainValues.NoAds = false;

        mainValues.MoneyPercent = 100;
        mainValues.PowerPercent = 100;
        // These starting prices differ from the SavedData initializers, which are both 100; after
        // a reset, the values saved are these.
        mainValues.MoneyUpgradePrice = 25;
        mainValues.PowerUpgradePrice = 10;
        mainValues.NotEnoughMoneyCount = 0;
        mainValues.MoneyUpgradeLevel = 0;
        mainValues.PowerUpgradelevel = 0;

        mainValues.WasShownRateUs = false;
        mainValues.WhenToShowRateUs = 6;

        // A parameterless DateTime is the default value, DateTime.MinValue.
        DailyReward.firstDay = new System.DateTime();
        DailyReward.secondDay = new System.DateTime();
        DailyReward.thirdDay = new System.DateTime();
        DailyReward.dayOnePrizeRecieved = false;
        DailyReward.dayTwoPrizeRecieved = false;
        DailyReward.dayThreePrizeRecieved = false;
        DailyReward.dayOnePrizeShown = false;
        DailyReward.dayTwoPrizeShown = false;
        DailyReward.dayThreePrizeShown = false;

        mainValues.WorldId = 0;

        mainValues.CountFreeNoADs = 0;
        mainValues.IsFreeNoADs = false;

        // Empties the claim prize list so a reset starts with no entries in it.
        mainValues.ClaimPrize.Clear();
    }

    /// <summary>
    /// XORs every character with key. Because XOR with the same value twice restores the input,
    /// this one method both scrambles text for saving and restores it for loading. An empty string
    /// returns an empty string.
    /// </summary>
    public static string EncryptDecrypt(string textToEncrypt)
    {
        System.Text.StringBuilder inSb = new System.Text.StringBuilder(textToEncrypt);
        System.Text.StringBuilder outSb = new System.Text.StringBuilder(textToEncrypt.Length);
        char c;
        for (int i = 0; i < textToEncrypt.Length; i++)
        {
            c = inSb[i];
            // For example, 'A' is 65, and 65 XOR 129 = 192; 192 XOR 129 gives 65 again.
            c = (char)(c ^ key);
            outSb.Append(c);
        }
        return outSb.ToString();

    }

    /// <summary>
    /// Does nothing when no save file exists. Otherwise it wipes every PlayerPrefs key and the save
    /// file, then has GameManager reload, so the next load finds no file and falls back to
    /// ResetValues.
    /// </summary>
    public void ResetData()
    {
        if (File.Exists(Application.persistentDataPath + "/SavedData.sav"))
        {
            // DeleteAll also removes the PlayerPrefs keys that the migration steps in LoadGame set
            // or check.
            PlayerPrefs.DeleteAll();
            File.Delete(Application.persistentDataPath + "/SavedData.sav");
            gameManager.ReLoadGame();
        }
    }
}
