using UnityEngine;

public class VictoryUI : MonoBehaviour {

    [Header("胜利文本")]
    public GameObject victoryTipGameObject;

    /// <summary>
    /// Intentionally empty; the victory effect is driven by VicotryCamera.
    /// </summary>
    void OnEnable() {
    }
}
