using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    // Статическая переменная для доступа к игровому менеджеру из любого другого скрипта.
    public static GameObject gameManager;

    // Уровни контейнер. Дочернии объекты будут удалены при смене уровня.
    [Header("Level objects")]
    [SerializeField] private GameObject levelContainer;
    // Окружение контейнер. Дочернии объекты будут удалены при смене уровня.
    [SerializeField] private GameObject envContainer;
    // Объект, за которым следует камера.
    [SerializeField] private GameObject cameraLookAt;
    // Камера.
    [SerializeField] private GameObject _camera;
    // Игрок.
    [SerializeField] private GameObject player;
    // Салюты.
    [SerializeField] private GameObject salut;
    // Аудио менеджер.
    [SerializeField] private AudioManager audioManager;
    // Объект текущего уровня босса.
    [SerializeField] private GameObject bossLevel;

    // Загружен ли уровень.
    private bool levelLoaded;
    // GAME OVER или нет...
    private bool lose;

    [Header("Game controls")]
    // Номер уровня.
    private int level;
    // Номер уровня, отсчёт которого только вперед, без начала.
    private int levelCycled;
    // Кол-во поворотов до смены направления.
    private int rotationChangeLeft;
    private int rotationChange = 2; // ЭТО ПОСТОЯННОЕ ЗНАЧЕНИЕ.
    // Префабы уровней для спавна.
    private List<GameObject> levelPrefab = new List<GameObject>();
   

    // Тестовые вещи ниже. Когда билд для тестеров, этот чекер нужно поставить на false.
    [Header("Dev")]

    [SerializeField] private bool devMenu = false; // Включить меню с тестами или нет.
    private GameType gameType;

    // Информация о спавнящемся объекте.
    [SerializeField] private List<GameObject> promoObjectsPrefabs = new List<GameObject>();
    private int spawnObjId = 0;
    private Vector3 spawnPosition = new Vector3();
    private Vector3 spawnRotation = new Vector3();
    private bool spawnDontMove = true;

    // Переменная для доступа из других классов информации о состоянии меню.
    public bool GetDevMenuState{get{ return devMenu; }}
    // Переменная контейнера окружения для доступа к нему из других классов.
    public GameObject GetEnvContainer{get{return envContainer;}}
    // Переменная контейнера уровня для доступа к нему из других классов.
    public GameObject GetLevelContainer{get{return levelContainer;}}
    // Общее количество хороших чуваков на уровне.
    private int goodMan;
    public int GoodMan { get { return goodMan; } set { goodMan = value; } }

    // Ссылки на компоненты.
    private UIManager uIManager;
    private AnalyticsModule analyticsModule;
    private TouchControls touchControls;
    private ObjectsPool objectsPool;

    // Состояние игры.
    [SerializeField] private GameState gameState;

    public bool good;
    public int goodReward;
    private int badMan;
	private float superTime;
    private bool lastDead;
    public float SuperTime { get{return superTime;} set{superTime = value;}}
    public bool LastDead { get{ return lastDead; } set{lastDead = value;}}

    private LocalNavMeshBuilder meshBaker;

    // Скрипты для сохранения и общих данных.
    private LoadSave loadSave;
    private LevelManager levelManager;
    private MainValues mainValues;

    // Переменные для установки состояния из других классов.
    public int SetLevel { set { level = value; } }
    // Переменные для доступа к скриптам из других классов.
    public AudioManager GetAudioManager { get { return audioManager; } }
    public CreativeFour CreativeFour { get { return GetComponent<CreativeFour>(); } }
    // Переменные для получения информации из других классов.
    public int GetLevel { get { return level; } }
    public int GetLevelCycled { get { return levelCycled; } }
    public int SetLevelCycled { set { levelCycled = value; } }

    // Переменная для доступа к объекту, за которым следует камера.
    public GameObject GetCameraLookAt { get { return cameraLookAt; } }
    // Переменная для доступа к камере.
    public GameObject GetCamera { get { return _camera;} }
    // Переменная для доступа к игроку.
    public GameObject GetPlayer { get { return player;} }
    private bool firstStart = true;
    public bool FirstStart { get { return firstStart;} set { firstStart = value;} }
    public bool SpawnDontMove { get { return spawnDontMove; } set { spawnDontMove = value; } }
    public Vector3 SpawnPosition { get { return spawnPosition; } set { spawnPosition = value; } }
    public Vector3 SpawnRotation { get { return spawnRotation; } set { spawnRotation = value; } }
    public GameType GameType { get { return gameType; } set { gameType = value; } }
    private float playStartTime;
    private float floorHeight;
    public float FloorHeight { get { return floorHeight; }set { floorHeight = value; } }
    public GameState GameState { get { return gameState; } set { gameState = value; } }
    public GameObject BossLevel { get { return bossLevel;} set { bossLevel = value; } }
    public static bool StartSequenceNext;
    private Dictionary<int,int> EnemyOnFloor = new Dictionary<int, int>();

    [SerializeField] private GameObject rateUs;
    [SerializeField] private GameObject newYearPrize;

    [SerializeField] private GameObject dronePowerUp;
    bool dronePowerUpEnableOnLevel = false;

    /// <summary>
    /// Counts one enemy on the level and, when floor is non-zero, on that floor too. Floor 0 is not
    /// tracked per floor. Setting levelLoaded here means Update cannot declare a win before the
    /// first enemy has registered.
    /// </summary>
    public void BadmanPlus(int floor = 0)
    {
        if (floor != 0)
        {
            if (EnemyOnFloor.ContainsKey(floor) == false)
            {
                EnemyOnFloor.Add(floor,0);
            }
            EnemyOnFloor[floor]++;
        }
        badMan++;
        levelLoaded = true;
    }

    /// <summary>
    /// Must mirror BadmanPlus with the same floor value. A non-zero floor that was never added
    /// throws KeyNotFoundException on the indexer.
    /// </summary>
    public void BadManMinus(int floor = 0)
    {
        badMan--;

        Daily.KilledEnemy();

        if (floor != 0)
        {
            EnemyOnFloor[floor]--;
            // Moves on only when this floor is empty and enemies remain elsewhere. When the last
            // enemy dies, badMan is 0 and Update starts Win instead.
            if (EnemyOnFloor[floor] == 0 && badMan != 0)
            {
                // Assumes BossLevel is set, which LevelManager does only for boss levels. A
                // non-zero floor on a standard level would hit a null BossLevel here.
                BossLevel.GetComponent<BossLevel>().MoveToNextFloor();
            }
        }
    }



    private void Start()
    { // На запуске...
        Application.targetFrameRate = 60;
        gameManager = gameObject; // приведение переменной к готовности для доступа из других классов.
        levelManager = GameObject.Find("Level manager").GetComponent<LevelManager>(); // получение доступа к скрипту левел менеджера.
        loadSave = GetComponent<LoadSave>(); // получение доступа к скрипту сохранений.
        analyticsModule = GetComponent<AnalyticsModule>(); // получение доступа к скрипту аналитики.
        meshBaker = GetComponent<LocalNavMeshBuilder>(); // получение доступа к скрипту NavMesh'a.
        uIManager = GetComponent<UIManager>();
        touchControls = GetComponent<TouchControls>();
        mainValues = GetComponent<MainValues>();
        

        touchControls.SetBlockTouchControls(true); // Блокируем тач-контрол на старте.
        loadSave.LoadGame(); // Загрузка сохранения.

        Vibration.Init();

        // firstStart is read after LoadGame, so the value comes from the save. Saving right after
        // clearing it means the install event is sent once per saved profile.
        if (firstStart)
        {
            AnalyticsAndAdsTelbetor.ApplicationInstalled();
            firstStart = false;
            loadSave.SaveGame();
        }
        else
        {
            AnalyticsAndAdsTelbetor.ApplicationSession();
        }

        rotationChangeLeft = rotationChange;

		// The button is looked up by name, so it must exist and be active in the scene for
		// GameObject.Find to return it.
		if (mainValues.NoAds && GameObject.Find("ADS_Button")) GameObject.Find("ADS_Button").SetActive(true);
        

        StartCoroutine(WaitAllToInit());

    }

    public void TapVibrate()
    {
        if (mainValues.IsVibroOn)
        {
            Vibration.VibratePop();
        }
    }

    /// <summary>
    /// Waits one physics step so the other components' Start methods have run before the keys bar
    /// and the level load use them.
    /// </summary>
    private IEnumerator WaitAllToInit()
    {
        yield return new WaitForFixedUpdate();
        uIManager.UpdateKeysBar();
        StartCoroutine(StartGame());
    }

    private void Update()
    { // каждый кадр...
        // This runs every frame until Win changes the state. Win first waits 0.3 s before checking
        // state, so several Win coroutines can start in that window. Only the first to reach the
        // check goes on.
        if (badMan <= 0 && GameState == GameState.InGame && levelLoaded == true) // при условии, что плохие чуваки закончились, игра запущена и уровень загружен
        {
            StartCoroutine(Win()); // Начинаем корутин Win().
        }
    }

    /// <summary>
    /// Loads the level and then runs the lobby sequence in order: rating prompt, power-up window,
    /// daily reward, daily quests, then the square hint. Each step blocks on StartSequenceNext,
    /// which the shown UI sets back to true when closed.
    /// </summary>
    public IEnumerator StartGame()
    {
        dronePowerUpEnableOnLevel = false;
        EnemyOnFloor.Clear();
        dronePowerUp.SetActive(false);
        player.GetComponent<Player>().ShowGuns();
        player.GetComponent<Player>().ResetGunsRotation();

        // Ad-free level counting begins only from main level 4.
        if (mainValues.MainLevel >= 4)
        {
            mainValues.CurrentLevelsWithoutAds++;
        }

        SDK.Instance.Banner ("0");
        yield return new WaitForSeconds(0.1f);
        // The rotation change happens before LoadLevel, with a fixed step in between.
        player.GetComponent<ContainerMovement>().ChangeRotation();
        yield return new WaitForFixedUpdate();
        levelManager.LoadLevel(); // вызов метода LoadLevel() из скрипта LevelManager.

        touchControls.SetBlockTouchControls(false); // Тач-контрол не на блоке, ведь игра началась.

        GameState = GameState.Lobby;
        
        uIManager.ShowUIfor(GameState);
        playStartTime = Time.time;
        

        // Find returns only active objects, so the loading canvas is hidden once. After that this
        // is a no-op.
        if (GameObject.Find("Canvas_Loading") != null)
            GameObject.Find("Canvas_Loading").SetActive(false);

        AnalyticsAndAdsTelbetor.LevelStarted(mainValues.MainLevel + 1);

        //проверка ключа на уровне. Если ключ был  на уровне он снимается и уничтожается
        if (GameObject.Find("Key_main") && mainValues.GetKeyOnLevel != 0)
        {
            Destroy(GameObject.Find("Key_main").gameObject);
        }
        
        // Set to true before the rating check. If no prompt opens, the first wait below passes at
        // once.
        StartSequenceNext = true;

        bool pause = false;
        //Выбор элемента который нужен показать первым и открытие его
        if (mainValues.MainLevel == mainValues.WhenToShowRateUs && !mainValues.WasShownRateUs)
        {
            rateUs.SetActive(true);
           rateUs.GetComponent<Fade>().SetActiveState(true);
            pause = true;
            StartSequenceNext = false;
        }
        else if (!mainValues.WasShownRateUs && mainValues.WhenToShowRateUs < mainValues.MainLevel)
        {
            mainValues.WhenToShowRateUs += 6;
        }

        while (!StartSequenceNext)
        {
            yield return new WaitForEndOfFrame();
        }

        if(PowerUp.showPowerUpWindow)
        {
            StartCoroutine(uIManager.OpenPowerUpLater(0.3f));
            PowerUp.showPowerUpWindow = false;
            pause = true;
            StartSequenceNext = false;
        }

        while (!StartSequenceNext)
        {
            yield return new WaitForEndOfFrame();
        }

        // pause only adds a 0.3 s gap after a window that was actually opened. It is cleared on
        // use, so only the first gap after the rating or power-up window applies.
        if(pause)
        {
            pause = false;
            yield return new WaitForSeconds(0.3f);
        }

        // Cleared so the next wait blocks until the daily reward UI signals completion.
        // ShowDailyReward is called even when nothing is shown, so that UI must still set the
        // flag.
        StartSequenceNext = false;

        // The daily reward is set up once, from level 3 onward. The PlayerPrefs key acts as the
        // done flag.
        if (mainValues.MainLevel >= 3 && PlayerPrefs.HasKey("Init Daily Reward") == false)
        {
            DailyReward.InitDailyReward();
        }
        uIManager.ShowDailyReward();

        while (!StartSequenceNext)
        {
            yield return new WaitForEndOfFrame();
        }

        if (pause)
        {
            pause = false;
            yield return new WaitForSeconds(0.3f);
        }

        // The key marks a pending quest refresh, kept until the quests open. Deleting it first and
        // saving afterwards keeps the refresh from repeating on the next lobby entry.
        if (PlayerPrefs.HasKey("updateDailyQuests") == true && mainValues.MainLevel >= mainValues.LevelToShowDaily)
        {
            PlayerPrefs.DeleteKey("updateDailyQuests");
            Daily.InitNewQuests();
            Daily.showDailyWindowInLobby = true;
            gameObject.GetComponent<LoadSave>().SaveGame();
            Daily.TryToUpdateDailyWindow();
        }

        uIManager.CheckShowDaily();

        while (!StartSequenceNext)
        {
            yield return new WaitForEndOfFrame();
        }

        if (pause)
        {
            pause = false;
            yield return new WaitForSeconds(0.3f);
        }

        UISquareManager.uISquare.TryToShowSquare();

    }

    public void TutorOn(bool state)
    {
        uIManager.SetTutorState(state);
        if (state == false)
        {
            UISquareManager.uISquare.RemoveSquare();

            // The drone flies once a level, from the player's first shot.
            if (!dronePowerUpEnableOnLevel)
            {
                dronePowerUpEnableOnLevel = true;
                dronePowerUp.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Touch is blocked before the state check, so even a repeated call leaves input blocked. The
    /// state guard keeps a lose from overriding a win that has already happened.
    /// </summary>
    private IEnumerator Lose()
    {
        touchControls.SetBlockTouchControls(true);
        if (gameState == GameState.Lose || gameState == GameState.Win)
            yield break;

        GameState = GameState.Lose;
        lose = true;
        
        StartCoroutine(player.GetComponent<Player>().GetPlayerPositionUp());
        AnalyticsAndAdsTelbetor.LevelFailed(mainValues.MainLevel + 1);

        yield return new WaitForSeconds(1);
        player.GetComponent<Player>().HideGuns();
        uIManager.ShowUIfor(GameState.Lose);
        levelLoaded = false;
    }

    /// <summary>
    /// The state is checked after the delay, so a Lose that lands during these 0.3 s takes
    /// priority.
    /// </summary>
    private IEnumerator Win()
    {
        touchControls.SetBlockTouchControls(true);
        yield return new WaitForSeconds(0.3f);
        if (gameState == GameState.Lose || gameState == GameState.Win)
            yield break;

        GameState = GameState.Win;

        // Отдельно умирающие ракеты.
        GameObject rockets = GameObject.Find("Rockets");
        // Find throws NullReferenceException if no "Rockets" object exists. Rockets still in flight
        // are destroyed; one that has already hit is left to its explosion.
        if (rockets.transform.childCount > 0)
        {
            foreach(Transform child in rockets.transform)
            {
                if (child.GetComponent<Rocket>())
                {
		            child.GetComponent<Rocket>().DestroyRocket();
                }
            }
        }
        AnalyticsAndAdsTelbetor.LevelPassed(mainValues.MainLevel + 1);
        yield return new WaitForSeconds(1);
        player.GetComponent<Player>().HideGuns();
        salut.GetComponent<ParticleSystem>().Play();
        
        StartCoroutine(player.GetComponent<Player>().GetPlayerPositionUp());
        yield return new WaitForSeconds(0.1f);
        uIManager.ShowUIfor(GameState.Win);
        levelLoaded = false;

        Daily.PassedLevel();
    }

    // Вызывается кнопкой.
    public void KillGreenLose()
    {
        StartCoroutine(Lose());
    }

    /// <summary>
    /// Resets the counters before the old level's objects are destroyed. Destroy is deferred to the
    /// end of the frame, so the counters must not depend on those objects.
    /// </summary>
    public void NextLevel()
    {
        levelLoaded = false;
        CheckInterstitalAd();

        goodMan = 0;
        badMan = 0;

        uIManager.UpdateShopAttention();
        
        foreach (Transform child in levelContainer.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in envContainer.transform)
        {
            Destroy(child.gameObject);
        }

        StartCoroutine(player.GetComponent<Player>().ReturnPlayerPosition());

        // Progress advances and the key flag is cleared before saving, so a restart resumes on the
        // new level.
        levelManager.AddLevel();

        mainValues.GetKeyOnLevel = 0;

        loadSave.SaveGame();

        StartCoroutine(StartGame());
    }

    // Вызывается кнопками.
    public void DevsGotoLevel()
    {
        levelLoaded = false;
        goodMan = 0;
        badMan = 0;

        uIManager.ClearUI();

        foreach (Transform child in levelContainer.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in envContainer.transform)
        {
            Destroy(child.gameObject);
        }
        
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Setting Win makes any running Win or Lose coroutine exit at its state guard. Level and cycle
    /// are zeroed only in this component's fields before saving.
    /// </summary>
    public void DevsResetGameDate()
    {
        levelLoaded = false;
        GameState = GameState.Win;
        goodMan = 0;
        badMan = 0;

        uIManager.ClearUI();

        foreach (Transform child in levelContainer.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in envContainer.transform)
        {
            Destroy(child.gameObject);
        }
        
        level = 0;
        levelCycled = 0;
        firstStart = true;
        loadSave.SaveGame();

        StartCoroutine(StartGame());
    }

    public void ShakeCamera()
    {
        _camera.GetComponent<CameraShake>().ShakeCamera(0.5f);
    }

    /// <summary>
    /// Unlike NextLevel, this does not advance progress, does not check for ads and does not save.
    /// </summary>
    public void RestartGame()
    {
        StartCoroutine(player.GetComponent<Player>().ReturnPlayerPosition());
        levelLoaded = false;
        GameState = GameState.Lobby;

        goodMan = 0;
        badMan = 0;

        foreach (Transform child in levelContainer.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in envContainer.transform)
        {
            Destroy(child.gameObject);
        }

        StartCoroutine(StartGame());
    }

    public void ReLoadGame()
    {
        // timeScale may still be 0 after an ad (see DronePowerUpTap), and it carries over across
        // scene loads.
        Time.timeScale = 1;
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    // Вызывается в дропдауне смены промо объекта (нужно для дебага).
    public void ChangePromoObject(Dropdown change)
    {
        GameObject pos = GameObject.Find("PromoElem");

        if (pos == null)
            return;

        foreach (GameObject obj in FindObjectsOfType<GameObject>())
        {
            if (obj.name == "PromoObject")
                Destroy(obj);
        }

        // The dropdown index must fall within promoObjectsPrefabs.
        GameObject promo = Instantiate(promoObjectsPrefabs[change.value], pos.transform.position, pos.transform.rotation, envContainer.transform);
        promo.name = "PromoObject";
        spawnObjId = change.value;
        spawnPosition = promo.transform.localPosition;
        spawnRotation = promo.transform.localRotation.eulerAngles;
    }

    // Вызывается в тогле, что показывает спавн объекта (нужно для дебага).
    public void ShowSpawnPoint(Toggle change)
    {
        GameObject pos = GameObject.Find("PromoElem");

        if (pos == null)
            return;

        if (change.isOn)
        {
            pos.GetComponent<MeshRenderer>().enabled = true;
        }
        else
        {
            pos.GetComponent<MeshRenderer>().enabled = false;
        }
    }
    // Вызывается кнопкой, нужно для дебага.
    public void RestartPromoLevel()
    {
        foreach (GameObject obj in FindObjectsOfType<GameObject>())
        {
            if (obj.name == "PromoObject")
                Destroy(obj);
        }

        levelLoaded = false;
        GameState = GameState.Win;
        goodMan = 0;
        badMan = 0;

        uIManager.ClearUI();

        foreach (Transform child in levelContainer.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in envContainer.transform)
        {
            Destroy(child.gameObject);
        }

        StartCoroutine(StartGame());

        // A zero spawnPosition means nothing has been spawned yet. An object placed exactly at the
        // local origin is therefore not respawned.
        if (spawnPosition != Vector3.zero)
        {
            GameObject promo = Instantiate(promoObjectsPrefabs[spawnObjId], envContainer.transform);
            promo.transform.localPosition = spawnPosition;
            promo.transform.localRotation = Quaternion.Euler(spawnRotation);
            promo.name = "PromoObject";
        }
    }
    // Вызывается в дропдауне смены типа игры: наборы песен, креативная версия... (нужно для дебага).
    public void ChangeGameType(Dropdown dropdown)
    {
        if (dropdown.value == 0)
        {
            gameType = GameType.Standart;
        }
        if (dropdown.value == 1)
        {
            uIManager.SetTutorState(false);
            gameType = GameType.Сreative4;
        }

        RestartGame();
        CreativeFour.TurnOffCreative();
    }
    // Вызывается при лозе, применяет риджитбоди к объекту и он падает вниз со всеми детьми.
    public void DropLevelDown()
    {
        foreach(Transform child in levelContainer.transform)
        {
            if (child.gameObject.GetComponent<Rigidbody>() == null)
            {
                child.gameObject.AddComponent<Rigidbody>();
            }
        }
    }
    // Добавление ключа, найденного на уровне.
    public void AddNewKey()
    {
        // Only one key per level. The maximum is 3 keys, and extra keys are dropped but the level
        // is still marked.
        if (mainValues.GetKeyOnLevel == 0) 
        {
            mainValues.Keys++;
            if (mainValues.Keys > 3) mainValues.Keys = 3;
            uIManager.AddNewKey();
            // The current main level plus one is stored as a non-zero marker, so level 0 is marked
            // too.
            mainValues.GetKeyOnLevel = mainValues.MainLevel + 1;
            loadSave.SaveGame();
        }
    }
    // Для показа видео при конкретных чекерах.
    public void CheckInterstitalAd()
    {
        Debug.Log("che");
            // An ad plays only from LevelToStartShowAd onward, and only once AdDelta seconds have
            // passed since LastAdTime. For example, with LastAdTime 100 and AdDelta 60, ads resume
            // at Time.time 160.
            if (mainValues.MainLevel >= mainValues.LevelToStartShowAd)
            {
            Debug.Log("che2 - " + (mainValues.LastAdTime + mainValues.AdDelta) + " - " + Time.time);
                if ((mainValues.LastAdTime + mainValues.AdDelta) <= Time.time)
                {
                Debug.Log("che3");
                    AnalyticsAndAdsTelbetor.ShowInterstitial();
                
                }
            }
    }

    /// <summary>
    /// Ad completion callback. It restores time whether or not the ad succeeded.
    /// </summary>
    public void callback(bool isSuccess, int value)
    {
        Time.timeScale = 1;

    }

    public void DronePowerUpTap()
    {
        if(dronePowerUp.GetComponent<DronePowerUp>().iTweenFly == true)
        {
            dronePowerUp.SetActive(false);

            // Time is frozen while the rewarded video plays. Only the callback unfreezes it.
            Time.timeScale = 0;
            AReward.ADData data = new AReward.ADData();

            data.adtype = AReward.ADtype.Vides;
            data.SuccessCallback = callback;
            SDK.Instance.Video(data);
        }
    }
}
