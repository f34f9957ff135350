/*
 * Drives a computer-controlled car on top of the base Car physics. Start randomizes the heading,
 * skins, flag and lives, and BeginGame picks the first NavMesh destination. FixedUpdate then
 * steers a NavMeshAgent either toward random NavMesh points or toward another live car chosen
 * through CarsController. On a collision, OnCarCollision switches the agent off, and FixedUpdate
 * turns it back on only after the base collision timer clears disableAuto. LateUpdate keeps the
 * overhead info panel facing the camera and at a constant size as the car grows.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class AICar : Car
{
    //决定ai 行动状态时间的需要
    //foat 秒
    [Header("ai行动改变最小时间")]
    public int aiFollowMin = 2;
    [Header("ai行动改变最大时间")]
    public int aiFollowMax = 5;
    [Header("信息组件")]
    public GameObject infoGameObject;
    [Header("名字组件")]
    public GameObject nameGameObject;
    [Header("国家组件")]
    public GameObject conutryGameObject;
    /// <summary>
    /// Chance per decision of chasing a car rather than a random point; Start replaces it with the
    /// level's value when a CarLevelItem exists for the player level.
    /// </summary>
    [Header("ai追随目标的概率")]
    public float aiFollowProbability = 0.2f;
    //targetPosition，ai的目标地点寻路点
    //target ai的目标追踪车子
    private GameObject target = null;
    //navMeshAgent 寻路的路径 与 targetPosition 同时作用 
    private NavMeshAgent navMeshAgent;
    /// <summary>
    /// Vector3.negativeInfinity marks that no destination has been chosen yet; FixedUpdate refuses
    /// to steer until BeginGame or a later decision replaces it.
    /// </summary>
    private Vector3 targetPosition = Vector3.negativeInfinity;
    //ai计算随机定位的时间
    private float aiFollowTime = 0;
    /// <summary>
    /// aiFollowTime counts seconds spent chasing the current target; once it reaches
    /// nextAiFollowTime the chase ends and a new decision is rolled.
    /// </summary>
    private float nextAiFollowTime;
    private AICarMoveType nextAiMoveType = AICarMoveType.AICarMoveTypeRandom;

    protected override void Start()
    {
        base.Start();
        CarLevelItem carLevelItem = CarLevelItem.GetCarLevel(SaveManager.Instance.playerLevel);
        if (carLevelItem != null) {
            aiFollowProbability = carLevelItem.aiprobability;
        }
        // Random.Range with ints excludes the maximum, so with the defaults a chase lasts 2, 3 or
        // 4 seconds.
        nextAiFollowTime = Random.Range(aiFollowMin, aiFollowMax);
        transform.rotation = Quaternion.Euler(0f, Random.Range(0, 360), 0f);
        //车身换肤
        int randomColorIndex = Random.Range(0, carBodyTextures.Length);
        SkinnedMeshRenderer skinMeshRender = carModel.GetComponentInChildren<SkinnedMeshRenderer>();
        // The body texture goes to material slot 1 of the skinned mesh and the face texture to
        // slot 0.
        skinMeshRender.materials[1].mainTexture = carBodyTextures[randomColorIndex];
        //脸部换肤
        randomColorIndex = Random.Range(0, carFaceTextures.Length);
        skinMeshRender.materials[0].mainTexture = carFaceTextures[randomColorIndex];

        SpriteRenderer spriteRender = conutryGameObject.GetComponent<SpriteRenderer>();
        Sprite guoqiSprite = null;
        // Rolls 5..9 out of 0..9, half the time, try the player's country flag; when that sprite
        // loads the car also takes the player's country code, otherwise it keeps its own country
        // and flag.
        if (Random.Range(0, 10) >= 5) {
            guoqiSprite = Resources.Load<Sprite>("UI/Guoqi/" + GameManager.Instance.PlayerCountryCode);
        }
        
        if (guoqiSprite == null) {
            guoqiSprite = Resources.Load<Sprite>("UI/Guoqi/" + carInfoItem.Country);
        } else {
            carInfoItem.Country = GameManager.Instance.PlayerCountryCode;
        }
        spriteRender.sprite = guoqiSprite;
        nameGameObject.GetComponent<TextMesh>().text = carInfoItem.Name;
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        //按概率有2条命
        // aiRevive is read as a probability: with 0.3, rolls 0..29 out of 0..99 give two lives,
        // the rest one.
        leftLife = Random.Range(0, 100) < GameConfig.aiRevive * 100 ? 2 : 1;
    }

    public override void BeginGame()
    {
        base.BeginGame();
        //寻路
        targetPosition = RandomPointFromNavMesh(transform.position);
    }

    protected override void FixedUpdate()
    {
        // Branches are checked in priority order: dying, time-up in the timed arena, the pre-start
        // states, last car standing, the post-collision pause, and only then NavMesh steering.
        if (willDie)
        {
            //ai死亡后的行动
            base.FixedUpdate();
        }
        else
        {
            // When the timed arena runs out, living AI cars stop dead and nothing else is updated.
            if (GameManager.Instance.gameMode == GameMode.GameModeArena1 && GameManager.Instance.timeUp) {
                navMeshAgent.enabled = false;
                rb.velocity = Vector3.zero;
                return;
            }
            //在起始阶段不自动移动
            if (GameManager.Instance.gameState == GameState.GameStateReadying || GameManager.Instance.gameState == GameState.GameStateNone)
            {
                base.FixedUpdate();
                navMeshAgent.enabled = false;
            }
            else if (carsController.cars.Count == 1)
            {
                navMeshAgent.enabled = false;
                // Only this car is left in the controller's list, so it plays the win pose and
                // freezes.
                VictoryUpdate();
            }
            else if (disableAuto)
            {
                //碰撞后不走自动寻路
                base.FixedUpdate();
            }
            else
            {
                if (targetPosition.Equals(Vector3.negativeInfinity))
                {
                    print("target invail!!!");
                    return;
                }
                if (!navMeshAgent.enabled){
                    navMeshAgent.enabled = true;
                    // High acceleration and turn rate make the agent respond almost instantly;
                    // they are set again on every re-enable because OnCarCollision zeroes them.
                    navMeshAgent.acceleration = 800f;
                    navMeshAgent.angularSpeed = 800f;
                }
                navMeshAgent.speed = currentSpeed;
                if (pathComplete() || (nextAiMoveType == AICarMoveType.AICarMoveTypeFollow && target != null && aiFollowTime >= nextAiFollowTime))
                {
                    //路径完成 || ai追随模式 走的时间到了
                    aiFollowTime = 0;
                    // With aiFollowProbability 0.2, rolls 0..19 out of 0..99 pick a chase (20%)
                    // and the rest a new random point.
                    nextAiMoveType = Random.Range(0, 100) < aiFollowProbability * 100 ? AICarMoveType.AICarMoveTypeFollow : AICarMoveType.AICarMoveTypeRandom;
                    if (nextAiMoveType == AICarMoveType.AICarMoveTypeFollow) {
                        //使用ai追随 设置目标
                        target = carsController.getOtherTarget(gameObject);
                        //id追随时间也随机
                        nextAiFollowTime = Random.Range(aiFollowMin, aiFollowMax);
                    } else {
                        targetPosition = RandomPointFromNavMesh(transform.position);
                    }
                } 
                // With three or fewer live cars, a car that is not chasing is forced to chase,
                // keeping its current target unless that target is missing or already dying.
                if (nextAiMoveType != AICarMoveType.AICarMoveTypeFollow && carsController.LiveCarCount() <= 3) {
                    //存活数量只剩3辆车，且上一个状态不是追逐玩家
                    if (target == null || target.GetComponent<Car>().GetWillDie()) {
                        //使用ai追随 设置目标
                        aiFollowTime = 0;
                        target = carsController.getOtherTarget(gameObject);
                        nextAiMoveType = AICarMoveType.AICarMoveTypeFollow;
                    }
                }

                if (nextAiMoveType == AICarMoveType.AICarMoveTypeFollow && target != null) {
                    if (!target.GetComponent<Car>().GetWillDie()) {
                        // A dying target is no longer tracked, so the car keeps heading for the
                        // last position it saw.
                        targetPosition = target.transform.position;
                    }
                    aiFollowTime += Time.deltaTime;
                }
                navMeshAgent.SetDestination(targetPosition);
            }
        }
    }
    protected override void LateUpdate()
    {
        base.LateUpdate();
        // Pitch follows the camera while the negative yaw cancels the car's own heading, so the
        // panel faces the same way whichever direction the car turns.
        infoGameObject.transform.localRotation = Quaternion.Euler(Camera.main.transform.rotation.eulerAngles.x, -transform.rotation.eulerAngles.y, 0f);
        // Dividing by the car's scale keeps the panel at an effective 0.5 scale as kills enlarge
        // the car.
        infoGameObject.transform.localScale = new Vector3(0.5f/transform.localScale.x, 0.5f/transform.localScale.y, 0.5f/transform.localScale.z);
        // Height grows with size: at scale 0.5 the panel sits at 0, at 0.8 it rises to (0.8 - 0.5)
        // * 2.8 = 0.84.
        infoGameObject.transform.localPosition = new Vector3(0f, (transform.localScale.x - 0.5f) * 2.8f, 0f);
    }

    protected override void OnCarCollision(Vector3 collisionPoint, float targetMass)
    {        
        //碰撞后不会走自动寻路
        navMeshAgent.speed = 0;
        navMeshAgent.acceleration = 0;
        navMeshAgent.angularSpeed = 0;
        navMeshAgent.enabled = false;
        base.OnCarCollision(collisionPoint, targetMass);
        //碰撞之后需要放弃目标
        target = null;
        // CollisionEF limits effects per contact point, so a repeated hit at the same point within
        // half a second spawns no extra particles; each instance is removed after one second.
        if (carsController.CollisionEF(collisionPoint))
        {
            Destroy(Instantiate(collisionPrefab, collisionPoint, Quaternion.identity), 1f);
        }
        //车大不需要逃跑
        if (rb.mass > targetMass)
        {
            return;
        }
        //双方都只剩下2辆车和玩家，且玩家是存活的，自己则不走自动寻路
        if (carsController.cars.Count == 2 && carsController.PlayerIsLive()) {
            return;
        }
        // Rolls 6..9 out of 0..9, four times in ten, pick a fresh random destination for when auto
        // driving resumes.
        int rand = Random.Range(0, 10);
        if (rand > 5)
        {
            targetPosition = RandomPointFromNavMesh(transform.position);
        }
    }

    public override void CarWillExit()
    {
        base.CarWillExit();
        navMeshAgent.enabled = false;
        infoGameObject.SetActive(false);
    }

    public override void Revive()
    {
        base.Revive();
        infoGameObject.SetActive(true);
    }

    //路径完成
    private bool pathComplete()
    {
        float remainingDistance = navMeshAgent.remainingDistance;
        if (remainingDistance.Equals(Mathf.Infinity)) return false;
        // Requires a complete path with between 0 and 0.5 units left; remainingDistance reads
        // infinity while it is unknown, and exactly 0 is excluded.
        return navMeshAgent.pathStatus == NavMeshPathStatus.PathComplete && remainingDistance > 0 && remainingDistance < 0.5;
    }
}
