/*
 * Base behaviour for a car. Start instantiates the car prefab as a child and looks up its Exit,
 * Car_Model, Collider and Car_Crown children, so every other member relies on Start having run. In
 * OnCollisionEnter, a car-to-car contact zeroes the velocity, applies one impulse whose direction
 * depends on whether the hit landed on a tail, and sets disableAuto, which the resumeAuto
 * coroutine clears later. Leaving the map calls CarWillExit, which credits the killer through
 * AddScore and turns the body into a trigger so the car sinks. Touching the OceanDie trigger then
 * reports the death to CarsController, which may call Revive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class Car : MonoBehaviour
{

    [Header("碰碰车速度")]
    public float speed = 7f;
    [Header("碰撞速度")]
    public float collisionSpeed = 6f;
    /// <summary>
    /// Per-point growth factors used by AddScore: root scale = 0.5 + score * scaleRate and mass = 1
    /// + score * messRate.
    /// </summary>
    [Header("每一次杀敌的放大倍数")]
    public float scaleRate = 0.1f;
    [Header("每一次杀敌的质量倍数")]
    public float messRate = 0.05f;
    /// <summary>
    /// Half-width in degrees of the cone around the car's long axis within which CollisionAtTail
    /// counts a rear hit.
    /// </summary>
    [Header("尾部加速角度")]
    public float accelerationAngle = 45f;
    [Header("车")]
    public GameObject carPrefab;

    [Header("碰撞粒子")]
    public GameObject collisionPrefab;

    [Header("死亡粒子(海洋)")]
    public GameObject diePrefab;

    [Header("死亡粒子(岩浆)")]
    public GameObject dieMagmaPrefab;

    [Header("尾巴粒子")]
    public GameObject tailPrefab;

    [Header("车身贴图")]
    public Texture[] carBodyTextures;
    [Header("车脸贴图")]
    public Texture[] carFaceTextures;

    /// <summary>
    /// Radius of the sphere RandomPoint samples around its center.
    /// </summary>
    [Header("随机点范围")]
    public float positionRange = 10f;

    /// <summary>
    /// Clearance Revive passes to RandomPointFromNavMesh as the distance its edge check needs
    /// around a point.
    /// </summary>
    [HideInInspector]
    public float safePositionPadding;

    //收到最后一次碰撞的车子
    [HideInInspector]
    public GameObject lastCollisionCar = null;
    [HideInInspector]
    public CarsController carsController;
    //车子信息
    [HideInInspector]
    public CarInfoItem carInfoItem;
    //杀死我的车子
    [HideInInspector]
    public CarInfoItem killerCarInfoItem;
    //剩余生命
    [HideInInspector]
    public int leftLife;

    protected Rigidbody rb;
    //碰撞之后禁止自动寻路
    protected bool disableAuto = false;
    /// <summary>
    /// willDie is set by CarWillExit when the car leaves the map, and died when it enters the
    /// OceanDie trigger, so the death is reported only once; Revive clears both.
    /// </summary>
    protected bool willDie = false;
    protected bool died = false;
    protected GameObject car;
    protected GameObject carModel;
    protected GameObject carTailEF;
    protected GameObject carCrown;
    protected GameObject carCollider;
    protected Transform carExit;
    private System.DateTime lastCollisionTime = System.DateTime.Now;
    /// <summary>
    /// Starts equal to speed; Revive drops it to 0 and FixedUpdate raises it back.
    /// </summary>
    protected float currentSpeed;
    protected Animator carani;
    [HideInInspector]
    public int scoreNumber = 0;

    protected virtual void Start()
    {
        //初始速度1
        currentSpeed = speed;
        //生成车子模型
        car = Instantiate(carPrefab, transform);
        car.transform.localPosition = Vector3.zero;
        //退出信号
        carExit = car.transform.Find("Exit");
        // Lets the Exit trigger call back into this car when it leaves the map.
        carExit.GetComponent<CarExit>().carObject = gameObject;
        //模型
        carModel = car.transform.Find("Car_Model").gameObject;
        //碰撞
        carCollider = car.transform.Find("Collider").gameObject;
        //皇冠
        carCrown = car.transform.Find("Car_Crown").gameObject;
        //动画
        carani = carModel.GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
    }

    public virtual void BeginGame()
    {

    }
    protected virtual void Update()
    {
        // Once play starts the tail effect is created under the car, and created again after a
        // Revive because dying destroys it; the return skips the destroy check for that frame.
        if (GameManager.Instance.gameState == GameState.GameStatePlaying || GameManager.Instance.gameState == GameState.GameStateResult)
        {
            //建立尾巴
            if (!willDie && carTailEF == null)
            {
                carTailEF = Instantiate(tailPrefab, car.transform);
                carTailEF.transform.localPosition = Vector3.zero;
                return;
            }
        }
        //如果死亡
        if (carTailEF && willDie)
        {
            Destroy(carTailEF);
        }
    }

    protected virtual void FixedUpdate()
    {
        //第一次速度累加
        if (!willDie && currentSpeed < speed)
        {
            // Ramps at 2 units per second, so a revived car at 0 reaches the default 7 in 3.5
            // seconds; the last step may overshoot slightly.
            currentSpeed += Time.fixedDeltaTime * 2f;
        }
        if (willDie)
        {
            // A dying car loses all horizontal motion and sinks at a fixed 10 units per second.
            rb.velocity = new Vector3(0, -10f, 0);
        }
    }
    public void VictoryUpdate()
    {
        carani.Play("Happy");
        carCrown.SetActive(true);
        rb.velocity = Vector3.zero;
        // Kinematic mode stops physics from moving the winning car.
        rb.isKinematic = true;
    }
    protected virtual void LateUpdate()
    {

    }

    void OnCollisionEnter(Collision collision)
    {
        //不跟已经死亡的车辆产生碰撞
        if (collision.gameObject.CompareTag("Car") && !collision.gameObject.GetComponent<Car>().GetWillDie())
        {
            //播放碰撞后半径动画
            BodyLargenByCollision();

            // Stopping the named coroutine before restarting it means disableAuto clears 0.34 s
            // after the latest hit, not an earlier one.
            StopCoroutine("resumeAuto");
            lastCollisionCar = collision.gameObject;
            // Defaults to the other car's heading; the plain-collision branch may replace it.
            float yAngle = collision.gameObject.transform.localRotation.eulerAngles.y;
            float targetMass = collision.gameObject.GetComponent<Rigidbody>().mass;
            float selfMass = rb.mass;
            bool atTail = false;//碰撞点是否落于自己车尾
            bool targetAtTail = false;//碰撞点是否落于对方车尾
            Vector3 collisionPoint = Vector3.zero;
            // Without contacts the point stays at the origin and both tail checks stay false,
            // which leads to the plain collision branch.
            if (collision.contacts.Length != 0)
            {
                ContactPoint contact = collision.contacts[0];
                collisionPoint = contact.point;
                atTail = CollisionAtTail(transform, collisionPoint);
                targetAtTail = CollisionAtTail(collision.gameObject.transform, collisionPoint);
            }
            disableAuto = true;
            // The point is lifted to y = 1 before the subclass hook uses it; velocity is zeroed
            // after the hook so only the impulse below sets the new motion.
            OnCarCollision(new Vector3(collisionPoint.x, 1, collisionPoint.z), targetMass);
            rb.velocity = Vector3.zero;
            if (atTail)
            {
                //自己撞上对方，碰撞点落于自己车尾
                Vector3 force = Util.GetForceByAngles(yAngle, collisionSpeed * (1.5f + (selfMass - 1)) * selfMass);
                // Pushed along the other car's heading and scaled by own mass: at mass 1 with
                // collisionSpeed 6 the impulse is 6 * 1.5 * 1 = 9, and at mass 1.15 it is 6 * 1.65
                // * 1.15 ≈ 11.4.
                rb.AddForce(force, ForceMode.Impulse);
            } 
            else if (targetAtTail) {
                //对方撞上自己，碰撞点落于对方车尾
                Vector3 force = Util.GetForceByAngles(180 + transform.rotation.eulerAngles.y, targetMass * collisionSpeed);
                // Pushed opposite to own heading, with a strength proportional to the other car's
                // mass.
                rb.AddForce(force, ForceMode.Impulse);
            }
            else
            {
                //简单碰撞
                Transform targetTransform = collision.gameObject.transform;
                // minAngle near 0 or 180 means both cars lie along one line, so the push direction
                // is instead taken from the other car toward this one.
                float minAngle = Util.GetMinAngleByAngles(transform.rotation.eulerAngles.y, targetTransform.rotation.eulerAngles.y);
                float offAngle = 20f;
                //如果方向比较一致，则会否处理
                if (minAngle < offAngle || minAngle > 180f - offAngle) {
                    yAngle = Quaternion.LookRotation(new Vector3(transform.position.x - targetTransform.position.x, 0f, transform.position.z - targetTransform.position.z)).eulerAngles.y;
                }
                Vector3 force = Util.GetForceByAngles(yAngle, collisionSpeed * targetMass);
                rb.AddForce(force, ForceMode.Impulse);
            }
            lastCollisionTime = System.DateTime.Now;
            StartCoroutine("resumeAuto");
        }
    }

    //碰撞点是否落于对方车尾
    private bool CollisionAtTail(Transform t, Vector3 collisionPoint) {
           /**
        //   以t车开始为起点的射线夹角，与碰撞的位置夹角比较，角度越小则说明碰撞点是在车d头，否则在车尾
        //   ^ z
        // 3 ｜
        // 4 ｜
        // ----- > x
        // 2 ｜
        // 1 ｜
        //    设定箭头方向为射线
        //    tAngle < transform.rotation.eulerAngles.y 情况所有象限都小于 <90 > 270
        //    tAngle > transform.rotation.eulerAngles.y 情况所有象限都大于 >90 < 270
        //    相反的则问题在于0度的问题
    */
        Vector3 transformPosition = t.position;
        // tAngle is the direction to the contact measured from +z, within -90..90 because Atan
        // folds front and back together; phaseTest below tells them apart.
        float tAngle = Mathf.Atan((collisionPoint.x - transformPosition.x)/(collisionPoint.z - transformPosition.z)) * Mathf.Rad2Deg;
        Quaternion dirQ = Quaternion.LookRotation(new Vector3(collisionPoint.x - transformPosition.x, 0f, collisionPoint.z - transformPosition.z));
        // An offset between 90 and 270 degrees puts the contact behind the car; for example,
        // heading 0 with the contact straight behind gives a direction of 180 and an offset of
        // 180.
        float offset = Mathf.Abs(dirQ.eulerAngles.y - t.rotation.eulerAngles.y);
        bool phaseTest = offset > 90f && offset < 270f;
        // Modulo 180 folds the angle onto the car's axis, so a result near 0 or 180 means within
        // accelerationAngle of straight back. A contact straight behind gives 0 and returns true;
        // one directly at the side gives an offset of 90 and fails phaseTest.
        float phaseAngle = Mathf.Abs((tAngle - t.rotation.eulerAngles.y)%180);
        if (phaseTest) {
            if (phaseAngle < accelerationAngle || phaseAngle > 180 - accelerationAngle) {
                return true;
            }
        }
        return false;
    }

    //碰撞过后，半径大小动画
    private void BodyLargenByCollision() {
        Transform car_body = carModel.transform;
        // Killing earlier tweens on the model keeps overlapping pulses from leaving it at the
        // wrong scale.
        car_body.DOKill();
        car_body.DOScale(Vector3.one * 1.15f, 0.08f).OnComplete(() =>{
            car_body.DOScale(Vector3.one, 0.15f);
        });
    }

    IEnumerator resumeAuto()
    {
        if (willDie)
        {
            // A dying car clears disableAuto after one frame instead of 0.34 s.
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(0.34f);
        }
        disableAuto = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // died blocks further trigger entries while the car is still sinking.
        if (other.CompareTag("OceanDie") && !died)
        {
            // 死亡粒子
            died = true;
            // The splash is placed 0.1 above the trigger's height under the car and destroyed
            // after 2 s.
            var die = Instantiate(diePrefab, new Vector3(transform.position.x, other.gameObject.transform.position.y + 0.1f, transform.position.z), Quaternion.identity);
            Destroy(die, 2f);
            carsController.CarDie(gameObject);
        }
    }

    public virtual void Revive() {
        // Called by CarsController.CarDie only while more than one life remains.
        leftLife -= 1;
        //宝石 复活逻辑
        Vector3 targetRandomPoint = Vector3.zero;
        //避免随机点与其他车太近
        for(int i = 0; i < 100; i ++) {
            // Up to 100 tries for a point whose squared distance to each other car is at least 2,
            // about 1.41 units; if every try fails, the last candidate is used anyway.
            targetRandomPoint = RandomPointFromNavMesh(transform.position, safePositionPadding);
            bool farFromOthers = true;
            foreach(GameObject otherCar in carsController.cars) {
                if (otherCar == gameObject) {
                    continue;
                }
                Vector3 offsetVect = otherCar.transform.position - targetRandomPoint;
                if (offsetVect.sqrMagnitude < 2){
                    farFromOthers = false;
                    break;
                }
            }
            if (farFromOthers) {
                break;
            }
        }
        transform.position = targetRandomPoint;
        rb.velocity = Vector3.zero;
        currentSpeed = 0;
        // Undoes CarWillExit: the body collider becomes solid again, so the car can collide.
        CapsuleCollider cap = carCollider.transform.Find("Body").GetComponent<CapsuleCollider>();
        cap.isTrigger = false;
        killerCarInfoItem = null;
        lastCollisionCar = null;
        willDie = false;
        died = false;
    }

    //获取随机定位点
    protected Vector3 RandomPointFromNavMesh(Vector3 center, float positionOff = 1f)
    {
        // Each candidate needs positionOff clearance in all four horizontal directions; a
        // NavMesh.Raycast that hits means an edge is within that distance, and the candidate is
        // rejected. Area mask 1 limits the check to the built-in Walkable area.
        for (int i = 0; i < 100; i++)
        {
            Vector3 point = Vector3.zero;
            if (RandomPoint(center, positionRange, out point))
            {
                if (positionOff > 0)
                {
                    NavMeshHit hit;
                    Vector3 left = new Vector3(point.x - positionOff, point.y, point.z);
                    NavMesh.Raycast(point, left, out hit, 1);
                    if (hit.hit) {
                        continue;
                    }
                    Vector3 right = new Vector3(point.x + positionOff, point.y, point.z);
                    NavMesh.Raycast(point, right, out hit, 1);
                    if (hit.hit) {
                        continue;
                    }
                    Vector3 up = new Vector3(point.x, point.y, point.z - positionOff);
                    NavMesh.Raycast(point, up, out hit, 1);
                    if (hit.hit) {
                        continue;
                    }
                    Vector3 down = new Vector3(point.x, point.y, point.z + positionOff);
                    NavMesh.Raycast(point, down, out hit, 1);
                    if (hit.hit) {
                        continue;
                    }
                }
                return point;
            }
            else
            {
                // If RandomPoint finds nothing, the zero vector it wrote is returned at once;
                // after 100 rejected candidates the origin is returned too.
                return point;
            }
        }
        return Vector3.zero;
    }

    protected virtual void OnCarCollision(Vector3 collisionPoint, float targetMass)
    {

    }

    public virtual void DidDie() {
    }

    //人退出了
    public virtual void CarWillExit()
    {
        // The exit trigger can fire repeatedly; only the first call plays the death animation and
        // credits a kill.
        if (willDie) return;
        carani.Play("DieA");
        willDie = true;
        if (lastCollisionCar != null)
        {
            Car carObj = lastCollisionCar.GetComponent<Car>();
            //击杀信息
            killerCarInfoItem = carObj.carInfoItem;
            if (!carObj.GetWillDie()) {
                //对方未死亡
                int targetKillNumber = scoreNumber + 1;
                // The killer gains one more than the victim's own score: killing a car with 2
                // points adds 3.
                carObj.scoreNumber += targetKillNumber;
                carObj.carInfoItem.killed += 1;
                //加分
                carObj.AddScore(targetKillNumber, this);
            }
        }
        CapsuleCollider cap = carCollider.transform.Find("Body").GetComponent<CapsuleCollider>();
        // As a trigger, the body stops colliding, so the car sinks into the OceanDie trigger.
        cap.isTrigger = true;
    }

    public bool GetWillDie(){
        return willDie;
    }

    //生产随机定位点
    private bool RandomPoint(Vector3 center, float r, out Vector3 result)
    {
        /*
        center 生产定位点的中心
        r 定位点的半径范围
        result 定位点
        */
        for (int i = 0; i < 300; i++)
        {
            NavMeshHit hit;
            // Samples up to 300 random points within r of center and accepts the first that lies
            // within 1 unit of the NavMesh.
            if (NavMesh.SamplePosition(center + Random.insideUnitSphere * r, out hit, 1.0f, NavMesh.AllAreas))//在给定点某一范围内，寻找最近的NavMesh上的点
            {
                //寻找到稳定点后，返回稳定点
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }
    protected virtual void AddScore(int targetKillNumber, Car targetCar)
    {
        // In the timed arena, kills add score but do not grow the car.
        if (GameManager.Instance.gameMode == GameMode.GameModeArena1) {
            return;
        }
        // Scale tracks total score: with scaleRate 0.1 and a score of 3 the car tweens to 0.8, and
        // its mass becomes 1 + 3 * 0.05 = 1.15.
        float scale = 0.5f + scoreNumber * scaleRate;
        Vector3 size = new Vector3(scale, scale, scale);
        transform.DOScale(size, 0.5f);
        Transform car_body = carModel.transform;
        car_body.DOKill();
        //蹦一下
        car_body.DOScale(Vector3.one * 1.2f, 0.15f).OnComplete(() =>{
            car_body.DOScale(Vector3.one, 0.15f);
        });
        // The exit trigger is squashed against the root scale but not below 0.5: at scale 0.8 it
        // gets max(0.75, 0.5) = 0.75.
        carExit.localScale = new Vector3(1f, Mathf.Max(0.6f/scale,0.5f), 1f);
        rb.mass = 1f + scoreNumber * messRate;
        float multiplierRate = 1f + scoreNumber * scaleRate;
        carTailEF.GetComponentInChildren<TrailRenderer>().widthMultiplier = multiplierRate;
        // At scale 0.8 the collider gets 0.625, and 0.8 * 0.625 keeps its effective height at 0.5.
        carCollider.transform.localScale = new Vector3(1f, 0.5f/scale, 1f);
        // This second DOKill cancels the bounce started just above, so the pulse that plays is the
        // 1.25-then-1.0 sequence.
        car_body.DOKill();
        Sequence sequence_scale = DOTween.Sequence();
        sequence_scale.Append(car_body.DOScale(Vector3.one * 1.25f, 0.28f));
        sequence_scale.Append(car_body.DOScale(Vector3.one, 0.18f));
    }
}
