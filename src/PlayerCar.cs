/*
 * Player-controlled car built on Car: it places and follows the main camera, drives itself at
 * currentSpeed while playing, and steers from drag vectors via DoRotate. It shows a kill-score tip
 * for two seconds after each kill and vibrates on collisions and exit unless shaking is disabled.
 * Body and face skins are stored as 1-based levels in SaveManager and applied to the model's
 * materials.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerCar : Car {
    [Header("相机距离玩家的距离")]
    public float cameraDistance = 40f;

    [Header("玩家在竖直方向上的偏移量")]
    public float cameraOffset = -1f;

    [Header("积分提示")]
    public GameObject killTipGameObject;
    private Camera ca;
    Vector3 offset;
    private Coroutine hideTipCoroutine;
    protected override void Start() {
        base.Start();
        this.ca = Camera.main;
        safePositionPadding = 2f;
        // Horizontal camera setback from its pitch: at pitch 50 and cameraDistance 40, tan(40°)·40
        // ≈ 33.6, so the camera sits at height 40 and z = car z − 33.6 + 1.
        float distanceZ= Mathf.Tan((90 - ca.transform.rotation.eulerAngles.x) * Mathf.Deg2Rad) * cameraDistance;
        ca.transform.position = new Vector3(transform.position.x, cameraDistance, transform.position.z - distanceZ -cameraOffset) ;
        // The offset captured here is what LateUpdate keeps between car and camera.
        offset=ca.transform.position-transform.position;  
        UpdateCarSkin() ;
    }

    /// <summary>
    /// Dying cars and non-playing states use the base update; a victory runs only VictoryUpdate;
    /// while playing with auto drive, velocity comes straight from the car's yaw and currentSpeed.
    /// </summary>
    protected override void FixedUpdate() {
        if (willDie) {
            base.FixedUpdate();
        } else {
            if (carsController.Victory()) {
                VictoryUpdate();
                return;
            }          
            if (GameManager.Instance.gameState != GameState.GameStatePlaying) {
                base.FixedUpdate();
            }else {
                if (!disableAuto) {
                    rb.velocity = Util.GetForceByAngles(transform.rotation.eulerAngles.y, currentSpeed);                     
                }else{
                    base.FixedUpdate();
                }                
            }
        }
    }

    protected override void LateUpdate() {
        base.LateUpdate();
        // The camera follows only while alive and playing, so the death tween in DidDie is not
        // overwritten.
        if (!willDie&& GameManager.Instance.gameState == GameState.GameStatePlaying) {
            ca.transform.position=transform.position+offset;
        }
        // Cancels the car's yaw and matches the camera pitch so the tip faces the camera.
        killTipGameObject.transform.localRotation = Quaternion.Euler(ca.transform.rotation.eulerAngles.x,-transform.rotation.eulerAngles.y, 0);
        float size = .05f;
        // Divides by the car's scale to offset it: a car scale of 2 gives a local scale of 0.025.
        killTipGameObject.transform.localScale = new Vector3(size / transform.localScale.x, size / transform.localScale.y, size / transform.localScale.z);
    }
    
    public override void BeginGame() {
        base.BeginGame();
        carInfoItem = new CarInfoItem {
            Name = SaveManager.Instance.playerName,
            Country = GameManager.Instance.PlayerCountryCode,
            isPlayer = true
        };
    }

    /// <summary>
    /// A new kill stops the pending hide coroutine, so each kill restarts the two-second display.
    /// </summary>
    protected override void AddScore(int targetKillNumber, Car targetCar) {
        base.AddScore(targetKillNumber, targetCar);
        if (hideTipCoroutine != null) {
            StopCoroutine(hideTipCoroutine);
        }
        // Arena1 always shows +1; other modes show the victim's kill number.
        killTipGameObject.GetComponent<TextMesh>().text = "+" + (GameManager.Instance.gameMode == GameMode.GameModeArena1?1: targetKillNumber);
        killTipGameObject.SetActive(true);
        carsController.killCarInfoList.Add(targetCar.carInfoItem);
        hideTipCoroutine = StartCoroutine(DelayHiddenTip());
    }

    protected override void OnCarCollision(Vector3 collisionPoint, float targetMass) {
        base.OnCarCollision(collisionPoint, targetMass);
        if (!SaveManager.Instance.disableShake) {
            Handheld.Vibrate();
        }
    }

    private IEnumerator DelayHiddenTip() {
        yield return new WaitForSeconds(2);
        killTipGameObject.SetActive(false);

    }

    public override void CarWillExit() {
        base.CarWillExit();
        // killerName stays null when no killer was recorded.
        carsController.killerName = killerCarInfoItem == null ? null : killerCarInfoItem.Name;
        if (!SaveManager.Instance.disableShake) {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Skin levels are 1-based and wrap: with 5 textures, next from 5 goes to 1 and previous from 1
    /// goes to 5.
    /// </summary>
    public void ChangePlayerEmojiSkin(bool next) {
        int level = SaveManager.Instance.emojiSkin;
        if (next) {
            level++;
        } else {
            level--;
        }
        if (level > carFaceTextures.Length) {
            level = 1;
        } else if (level < 1) {
            level = carFaceTextures.Length;
        }

        SaveManager.Instance.SaveEmojiSkin(level);
        UpdateCarSkin();
    }

    public void ChangePlayerCarSkin(bool next) {
        int level = SaveManager.Instance.playerSkin;
        if (next) {
            level++;
        } else {
            level--;
        }
        if (level > carBodyTextures.Length) {
            level = 1;
        } else if (level < 1) {
            level = carBodyTextures.Length;
        }

        SaveManager.Instance.SavePlayerSkin(level);
        UpdateCarSkin();
    }

    /// <summary>
    /// Drag x maps to yaw, with drag up as yaw 0; a d.y of exactly zero is ignored to avoid
    /// dividing by zero.
    /// </summary>
    public void DoRotate(Vector3 d) {
        if (d.y.Equals(0)) {
            return;
        }
        float angle = Mathf.Atan(d.x / d.y) * Mathf.Rad2Deg;
        // atan covers only ±90°, so downward drags add 180: (1, −1) gives −45 + 180 = 135.
        if (d.y < 0) {
            angle += 180;
        }
        transform.rotation = Quaternion.Euler(0, angle, 0);
    }

    private void UpdateCarSkin() {
        // Subtracts 1 to turn the stored 1-based level into an array index; material 1 is the body
        // and material 0 is the face.
        int skinIndex = SaveManager.Instance.playerSkin - 1;
        var skin = carModel.GetComponentInChildren<SkinnedMeshRenderer>();
        skin.sharedMaterials[1].mainTexture = carBodyTextures[skinIndex];//body

        skinIndex = SaveManager.Instance.emojiSkin - 1;
        skin.sharedMaterials[0].mainTexture = carFaceTextures[skinIndex];//face
    }

    public override void DidDie() {
        base.DidDie();
        // In Arena1, the camera tweens over 1.5 s to pitch 66 at height 35 and x 0, with z =
        // −tan(24°)·35 + 1 ≈ −14.6.
        if (GameManager.Instance.gameMode==GameMode.GameModeArena1) {
            float rotateX =66;
            int finalHeight = 35;
            ca.transform.DORotate(new Vector3(rotateX, 0, 0), 1.5f).SetEase(Ease.InOutQuad);
            float distanceZ= Mathf.Tan((90 - rotateX) * Mathf.Deg2Rad) * finalHeight;
            Vector3 position = new Vector3(0, finalHeight, -distanceZ-cameraOffset);
            ca.transform.DOMove(position, 1.5f).SetEase(Ease.InOutQuad);
        }
    }
}
