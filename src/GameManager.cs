/*
 * Runs one round. Init loads localization, and Start spawns the player at the origin plus one
 * inactive AI car per GameConfig.aiNames entry, registering each in carsController.cars. Update
 * moves from GameStateNone to GameStateReadying once UIManager.hasReady is set, starting ReadyGo.
 * ReadyGo waits 2.5 seconds, then sets GameStatePlaying and calls GameBegin. Playing ends in
 * GameStateResult when carsController.GameOver() holds, showing an ad if AdsManager exists.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Spawns the cars and moves the game through its states: waiting, the READY?/GO! countdown,
/// playing, and the result.
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    [HideInInspector]
    public GameState gameState = GameState.GameStateNone;
    [HideInInspector]
    public GameMode gameMode = GameMode.GameModeNormal;
    //限时模式时间到
    [HideInInspector]
    public bool timeUp = false;
    [Header("限时模式剩余秒数")]
    public int leftTime = 60;
    [Header("地图最小比例")]
    public Vector3 mapMinScale = new Vector3(0.4f, 1f, 0.4f);
    [Header("地图每秒缩小比例")]
    public float mapScaleRate = 0.02f;
    [Header("ai出生半径")]
    public float aiSpawnRadius = 6f;
    [Header("玩家车")]
    public GameObject playerCarPrefab;
    [Header("ai车")]
    public GameObject aiCarPrefab;
    public CarsController carsController;

    //玩家国家
    public string PlayerCountryCode {
        // This is read from the operating system's region on each call, for example "US", and is
        // separate from the AI country list.
        get { return RegionInfo.CurrentRegion.TwoLetterISORegionName; }
    }

    public override void Init()
    {
        Singleton<Localization>.instance.loaddata();
    }

    void Start()
    {
        //玩家在中心
        GameObject player = Instantiate(playerCarPrefab, Vector3.zero, Quaternion.identity);
        player.GetComponent<Car>().carsController = carsController;
        carsController.playerCar = player;
        carsController.cars.Add(player);
        //ai 围成一圈, 开始后才出现
        for (int i = 0; i < GameConfig.aiNames.Length; i++)
        {
            // With seven names the cars sit 360/7, about 51.4 degrees, apart: i = 1 is at about
            // 51.4 and i = 6 at about 308.6, all at aiSpawnRadius.
            float angle = i * 360f / GameConfig.aiNames.Length;
            GameObject ai = Instantiate(aiCarPrefab, Util.GetForceByAngles(angle, aiSpawnRadius), Quaternion.identity);
            ai.SetActive(false);
            Car car = ai.GetComponent<Car>();
            car.carsController = carsController;
            // Countries are drawn independently, so two AI cars can share one. The integer
            // Random.Range excludes its upper bound, giving indices 0 to 7.
            car.carInfoItem = new CarInfoItem {
                Name = GameConfig.aiNames[i],
                Country = GameConfig.countryCodes[Random.Range(0, GameConfig.countryCodes.Length)]
            };
            carsController.cars.Add(ai);
        }
    }

    void Update()
    {
        if (gameState == GameState.GameStateNone && UIManager.Instance.hasReady)
        {
            // The state changes before the coroutine starts, so later frames skip this branch and
            // ReadyGo runs only once.
            gameState = GameState.GameStateReadying;
            StartCoroutine(ReadyGo());
        }
        else if (gameState == GameState.GameStatePlaying && carsController.GameOver())
        {
            gameState = GameState.GameStateResult;
            if (AdsManager._inst != null)
            {
                AdsManager._inst.ShowAds();
            }
        }
    }

    //READY? 两秒, 然后 GO!
    IEnumerator ReadyGo()
    {
        yield return new WaitForSeconds(2.5f);
        gameState = GameState.GameStatePlaying;
        carsController.GameBegin();
    }

    public void RotatePlayerCar(Vector3 direction)
    {
        if (carsController.playerCar != null)
        {
            carsController.playerCar.GetComponent<PlayerCar>().DoRotate(direction);
        }
    }

    /// <summary>
    /// This method and the next reach playerCar directly, so they need Start to have run.
    /// </summary>
    public void ChangePlayerCarSkin(bool next)
    {
        carsController.playerCar.GetComponent<PlayerCar>().ChangePlayerCarSkin(next);
    }

    public void ChangePlayerCarEmoji(bool next)
    {
        carsController.playerCar.GetComponent<PlayerCar>().ChangePlayerEmojiSkin(next);
    }
}
