/*
 * Chooses and spawns the level prefab for the player's current progress and advances that progress
 * stored in MainValues. GameManager calls LoadLevel while starting each level and AddLevel when
 * moving to the next one, so the counters AddLevel changes decide what the following LoadLevel
 * builds. Each world runs stages 0 to 4 as standard levels with a generated floor, then stage 5 as
 * a boss level. AddLevels replays the same counter steps from a full reset for the cheat menu.
 * Start must have run first, because every other method uses the components it caches.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    // Префабы уровней.
    [Header("Levels prefabs")]
    [SerializeField] private List<GameObject> standardLevelsList = new List<GameObject>();
    [SerializeField] private List<GameObject> bossLevelsList = new List<GameObject>();

    public List<GameObject> StandardLevelsList{get{return standardLevelsList;}}
    public List<GameObject> BossLevelsList { get { return bossLevelsList; } }

    [Header("Floor prefabs&parts")]
    [SerializeField] private GameObject levelFloorCubePrefab; // Заготовка для спавна пола.
    [SerializeField] private GameObject levelContainer; // Контейнер для кубиков.

    // Тестовые вещи.
    [Header("Dev")]
    // Тестовая перемення для заливки левела через редактор и без обращения к скрипту.
    [SerializeField] private GameObject loadThis;
    // Загружаемый тестовый уровень - уровень босса.
    [SerializeField] private bool bossLevel;

    // Ссылки на компоненты.
    private GameObject gameManagerObject;
    private GameManager gameManager;
    private MainValues mainValues;
    private UIManager uIManager;

    private void Start()
    { // На запуске.
        // Depends on a scene object named exactly "GameManager" that also carries MainValues and
        // UIManager.
        gameManagerObject = GameObject.Find("GameManager");
        gameManager = gameManagerObject.GetComponent<GameManager>();
        mainValues = gameManagerObject.GetComponent<MainValues>();
        uIManager = gameManagerObject.GetComponent<UIManager>();
    }
    
    private void Update()
    {
    }

    // Загрузка уровня.
    public void LoadLevel()
    {
        // Создаваемый объект уровня.
        GameObject levelObj;
        
        // Если тестовый уровень задан - создаём объект из этого префаба и цепляем к контейнеру окружения.
        if (loadThis != null)
        {
            // A test prefab set in the editor replaces normal selection and leaves every progress
            // counter untouched.
            levelObj = Instantiate(loadThis);
            levelObj.transform.parent = gameManager.GetEnvContainer.transform;
            gameManager.BossLevel = levelObj;

            uIManager.UpdateLevelText();

            // A test prefab not flagged as a boss gets a floor and no BossLevel reference, like a
            // standard level.
            if (bossLevel == false)
            {
              
                CreateFloor(); // заспавнить ещё и пол, раз он имеет место быть.
                gameManager.BossLevel = null;
            }
            // The boss-sized nav mesh volume, 30 tall, covers multi-floor levels; standard levels
            // use a height of 2.
            MainValues.MeshBuilder.m_Size = new Vector3(10, 30, 10);
            MainValues.MeshBuilder.CreateNavMeshData();
            MainValues.MeshBuilder.UpdateOnce();

            return;
        }
        
        // Если уровень не 5-й спавним из списка префабов стандартных уровней.
        if (mainValues.StageLevel != 5)
        {
            CreateFloor();
            // StandardLevelNumber must be a valid index; AddLevel keeps it inside the list.
            levelObj = Instantiate(standardLevelsList[mainValues.StandardLevelNumber]);
            levelObj.transform.parent = gameManager.GetEnvContainer.transform;
            gameManager.BossLevel = null;

            MainValues.MeshBuilder.m_Size = new Vector3(10, 2, 10);
            MainValues.MeshBuilder.CreateNavMeshData();
            MainValues.MeshBuilder.UpdateOnce();
        }
        
        // Спавним 5-й уровень (уровень босса).
        if (mainValues.StageLevel == 5)
        {
            // BossLevelNumber must be a valid index; AddLevel keeps it inside the list.
            levelObj = Instantiate(bossLevelsList[mainValues.BossLevelNumber]);
            levelObj.transform.parent = gameManager.GetEnvContainer.transform;
            gameManager.BossLevel = levelObj;

            MainValues.MeshBuilder.m_Size = new Vector3(10, 30, 10);
        }

        uIManager.UpdateLevelText();
    }

    // Прибавляем уровень.
    public void AddLevel()
    {
        mainValues.MainLevel++;

        mainValues.StableCoinsForLevel += mainValues.CoinsIncrement;
        // MoneyPercent is a percentage. Example: StableCoinsForLevel 10 with CoinsIncrement 2
        // gives 12, and at MoneyPercent 150 that gives 12 * 1.5 = 18 coins.
        mainValues.CoinsForLevel = Mathf.RoundToInt(mainValues.StableCoinsForLevel * (0.01f * mainValues.MoneyPercent));

        // Если стедж не 5 - прибавить стедж на 1, иначе - перейти к следующему миру.
        if (mainValues.StageLevel != 5)
        {
            mainValues.StageLevel++;

            mainValues.StandardLevelNumber++;
            // Running past the end restarts the cycle at index 5, not 0. Example: with 20 prefabs
            // the index reaches 20, 21 > 20, so it becomes 5.
            if (mainValues.StandardLevelNumber + 1 > standardLevelsList.Count)
            {
                mainValues.StandardLevelNumber = 5;
            }
        }
        else if (mainValues.StageLevel == 5)
        {
            // Leaving a boss stage also moves the camera, using a coroutine started on this
            // component.
            StartCoroutine(gameManager.GetComponent<GameManager>().GetPlayer.GetComponent<ContainerMovement>().MoveCameraToPosition( new Vector3(0,10,10), new Vector3(41,180,0)));

            mainValues.StageLevel = 0;
            mainValues.BossLevelNumber++;

            mainValues.WorldId++;

            // Boss levels repeat from index 2 once the list runs out. Example: with 4 prefabs the
            // index 4 fails the check and becomes 2.
            if (mainValues.BossLevelNumber + 1 > bossLevelsList.Count)
            {
                mainValues.BossLevelNumber = 2;
            }
        }
    }
    
    // Создание пола.
    void CreateFloor()
    {
        float x = -4.5f;
        float z = -4.5f;

        // Builds a 10 by 10 grid of cubes centred on the origin, x and z running from -4.5 to 4.5.
        for (int i = 0; i < 10; i++)
        {
            for(int j = 0; j < 10; j++)
            {
                // The integer overload of Random.Range excludes the upper bound, so each cube
                // turns 90, 180 or 270 degrees.
                int randomOrientation = Random.Range(1, 4);
                GameObject floor = Instantiate(levelFloorCubePrefab, levelContainer.transform);
                floor.transform.position = new Vector3(i + x, -0.25f, j + z);
                floor.transform.rotation = Quaternion.Euler(new Vector3(0, randomOrientation * 90, 0));
            }
        }
    }

    // Добавить уровни. Вызывается при нажатии на кнопку Add Levels, что на чит-меню.
    public void AddLevels(int levels)
    {
        // Progress and coins are reset before the steps are replayed, so the result depends only
        // on levels.
        mainValues.MainLevel = 0;

        mainValues.StandardLevelNumber = 0;

        mainValues.BossLevelNumber = 0;

        mainValues.NumberOfLoops = 0;

        mainValues.StageLevel = 0;

        mainValues.Coins = 0;

        mainValues.StableCoinsForLevel = 10;

        mainValues.WorldId = 0;


        // With levels 0 only the reset happens; the loop stops when MainLevel reaches levels.
        if (levels != 0)
        {
            do
            {
                mainValues.MainLevel++;
                mainValues.StableCoinsForLevel += mainValues.CoinsIncrement;
                mainValues.CoinsForLevel = Mathf.RoundToInt(mainValues.StableCoinsForLevel * (0.01f * mainValues.MoneyPercent));

                // Если стедж не 5 - прибавить стедж на 1, иначе - перейти к следующему миру.
                if (mainValues.StageLevel != 5)
                {
                    mainValues.StageLevel++;

                    mainValues.StandardLevelNumber++;
                    if (mainValues.StandardLevelNumber + 1 > standardLevelsList.Count)
                    {
                        mainValues.StandardLevelNumber = 5;

                    }
                }
                else if (mainValues.StageLevel == 5)
                {
                    mainValues.StageLevel = 0;
                    mainValues.BossLevelNumber++;

                    mainValues.WorldId++;

                    if (mainValues.BossLevelNumber + 1 > bossLevelsList.Count)
                    {
                        mainValues.BossLevelNumber = 2;
                    }
                    // Unlike AddLevel, the camera does not move here, but the background colour
                    // scheme updates for each world crossed.
                    GameObject.Find("BackColorChng").GetComponent<ChangeColorScheme>().UpdateWorld();
                 
                }
            } while (mainValues.MainLevel != levels);
        }
    }
}
