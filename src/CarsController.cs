/*
 * Holds the list of cars in the round and runs the rules for the whole round. While play runs,
 * Update shrinks the map box in x and z toward a minimum fraction of its starting scale and, in
 * the timed arena, counts GameManager.leftTime down once per second. Cars call back into it to
 * choose a live opponent, limit collision effects and report deaths; CarDie either revives a car
 * with spare lives or removes it from cars and destroys it. GameBegin starts every car and
 * activates AI cars after a random delay, while GameOver and Victory read the remaining count and
 * the player's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DravolorLib.Msg.Model;
using UnityEngine;
using DG.Tweening;

public class CarsController : MonoBehaviour
{

    [HideInInspector]
    public List<GameObject> cars = new List<GameObject>();
    [HideInInspector]
    public List<CarInfoItem> carInfoList = new List<CarInfoItem>();
    [HideInInspector]
    public GameObject playerCar;
    public GameObject mapBox;
    /// <summary>
    /// Time of the last effect for each exact contact point, read and written only by CollisionEF.
    /// </summary>
    private Dictionary<Vector3, DateTime> collisionEFTime = new Dictionary<Vector3, DateTime>();
    [HideInInspector]
    public List<CarInfoItem> killCarInfoList = new List<CarInfoItem>();
    [HideInInspector]
    public string killerName;
    private LocalNavMeshBuilder localNavMesh;
    private Vector3 originMapScale;
    private float timeAdd;
    // Start is called before the first frame update
    void Start()
    {
        localNavMesh = mapBox.transform.GetComponentInChildren<LocalNavMeshBuilder>();
        // Shrink amounts and the minimum size are both measured against this starting scale.
        originMapScale = mapBox.transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        //一开始不让地图缩小收益
        if (GameManager.Instance.gameState != GameState.GameStateReadying && GameManager.Instance.gameState != GameState.GameStateRewardAd && GameManager.Instance.gameState != GameState.GameStateNone && !GameManager.Instance.timeUp) {
            Vector3 mapScale = mapBox.transform.localScale;
            // Shrinking continues while more than one car remains and x or z is above its minimum;
            // with mapScaleRate 0.02, each axis loses 2% of its starting size per second.
            if (cars.Count > 1 && (mapScale.x > originMapScale.x * GameManager.Instance.mapMinScale.x || mapScale.z > originMapScale.z * GameManager.Instance.mapMinScale.z)) {
                //局内随着时间缩小地图
                mapBox.transform.localScale = new Vector3(mapScale.x - Time.deltaTime * originMapScale.x * GameManager.Instance.mapScaleRate, mapScale.y, mapScale.z - Time.deltaTime * originMapScale.z * GameManager.Instance.mapScaleRate);
                //地图大小动态变化后，调用局部地图
                localNavMesh.disableDymicNavMesh = false;
            } else {
                // The builder's disableDymicNavMesh flag is set while the map is static and
                // cleared while it shrinks.
                localNavMesh.disableDymicNavMesh = true;
            }
            //限时模式倒计时
            if (cars.Count > 1 && GameManager.Instance.gameMode == GameMode.GameModeArena1) {
                timeAdd += Time.deltaTime;
                // Each whole second decrements leftTime; timeUp turns true only when it reaches
                // exactly 0, and the reset drops the leftover fraction of a second.
                if (timeAdd >= 1f) {
                    GameManager.Instance.leftTime--;
                    GameManager.Instance.timeUp = GameManager.Instance.leftTime == 0;
                    timeAdd = 0f;
                }
            }
        }
                
    }

    //根据玩家当前car，获取另外一辆car
    public GameObject getOtherTarget(GameObject thisGameObject)
    {
        GameObject target = thisGameObject;
        //存活的车辆
        List<GameObject> liveCars = LiveCar();
        // With one or no live cars, there is no other car to pick.
        if (liveCars.Count <= 1)
        {
            return null;
        }
        // Random picks repeat until one differs from the caller; with at least two live cars, one
        // always does.
        while (target == thisGameObject)
        {
            //随机目标
            int randNumber = UnityEngine.Random.Range(0, liveCars.Count);
            target = liveCars[randNumber];
        }
        return target;
    }

    /// <summary>
    /// 存活的车辆列表
    /// </summary>
    private List<GameObject> LiveCar()
    {
        List<GameObject> result = new List<GameObject>();
        for (int i = 0; i < cars.Count;i++)
        {
            GameObject car = cars[i];
            if (IsCarLive(car))
            {
                result.Add(car);
            }
        }
        return result;
    }

    public int LiveCarCount() {
        int result = 0;
        for (int i = 0; i < cars.Count;i++)
        {
            GameObject car = cars[i];
            if (IsCarLive(car))
            {
                result += 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true and records the time when the point is new or last fired more than 500 ms ago.
    /// Keys must match the Vector3 exactly, so nearby points are tracked separately.
    /// </summary>
    public bool CollisionEF(Vector3 collisionPoint)
    {
        DateTime nowTime = DateTime.Now;
        //在相同的位置，超过0.5秒未碰撞过，则产生碰撞效果
        if (!collisionEFTime.ContainsKey(collisionPoint))
        {
            collisionEFTime[collisionPoint] = nowTime;
            return true;
        }
        else
        {
            DateTime lastTime = collisionEFTime[collisionPoint];
            TimeSpan gap = nowTime.Subtract(lastTime).Duration();
            if (gap.TotalMilliseconds > 500)
            {
                collisionEFTime[collisionPoint] = nowTime;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public void CarDie(GameObject gameObject)
    {
        Car car = gameObject.GetComponent<Car>();
        // Extra lives count only in the timed arena; there, leftLife 2 means one revive, and
        // Revive lowers it to 1.
        if (GameManager.Instance.gameMode == GameMode.GameModeArena1 && car.leftLife > 1) {
            //多条命的模式下，检测生命
            car.Revive();
        } else {
            //car不复活，自己的车型消失了
            gameObject.GetComponent<Car>().DidDie();
            //在车队中移除车
            int index = cars.IndexOf(gameObject);
            // The car leaves the list at once, so counts and target picks ignore it, while its
            // GameObject remains for 0.8 s more.
            cars.RemoveAt(index);
            Destroy(gameObject, 0.8f);
        }
    }

    private bool IsCarLive(GameObject g){
        if(g == null){
            return false;
        }
        // A car counts as live until CarWillExit marks it dying, even though it stays in cars
        // until CarDie.
        return !g.GetComponent<Car>().GetWillDie();
    }

    //玩家存活
    public bool PlayerIsLive()
    {
        return IsCarLive(playerCar);
    }

    //游戏开始
    public void GameBegin()
    {
        localNavMesh.disableDymicNavMesh = false;
        carInfoList = new List<CarInfoItem>();
        for (int i = 0; i < cars.Count; i++)
        {
            GameObject car = cars[i];
            Car carScript = car.GetComponent<Car>();
            carScript.BeginGame();
            if (car != playerCar)
            {
                //随机0-2 延迟启动
                int rand = UnityEngine.Random.Range(0, 20);
                // AI cars start after 0 to 19 tenths of a second, 0 to 1.9 s; this loop never
                // activates the player car.
                StartCoroutine(ExecuteAfterTime(car, rand/10f));
            }
            carInfoList.Add(carScript.carInfoItem);
        }
    }

    IEnumerator ExecuteAfterTime(GameObject car, float time)
    {
        yield return new WaitForSeconds(time);
        car.SetActive(true);
    }

   public bool GameOver() {
       if (GameManager.Instance.gameMode == GameMode.GameModeDeathMatch) {
            // Death match ends only when the player is gone or a single car remains; other modes
            // also end on timeUp.
            return playerCar == null || cars.Count == 1;
       } else {
           return playerCar == null || cars.Count == 1 || GameManager.Instance.timeUp;
       }
    }

    public bool Victory() {
        return PlayerIsLive() && cars.Count == 1;
    }

    public int PlayerLeftLife() {
        if (playerCar != null) {
            return playerCar.GetComponent<Car>().leftLife;
        }
        return 0;
    }

    public void SetPlayerLeftLife(int life) {
        playerCar.GetComponent<Car>().leftLife = life;
    }
    //debug指令
    public void DebugVictory() {
        // Each living AI car takes the same exit path as a car leaving the map.
        for (int i = 0; i < cars.Count;i++)
        {
            GameObject car = cars[i];
            Car script = car.GetComponent<Car>();
            if (!script.GetWillDie()) {
                if (car != playerCar) {
                    //除了玩家AI都退出
                    script.CarWillExit();
                }
            }
        }
    }
}
