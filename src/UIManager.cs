/*
 * Each Update reads GameManager's state and shows only the matching panel: WaitingUI in
 * GameStateNone and ReadyingUI in GameStateReadying. VictoryUI and its camera show only in
 * GameStateResult when carsController.Victory() holds, so all three are hidden while playing.
 * settingPrefab is not used here.
 */
using UnityEngine;

/// <summary>
/// Shows the panel that fits the game state each frame.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    //玩家点了开始
    [HideInInspector]
    public bool hasReady = false;
    [Header("设置")]
    public GameObject settingPrefab;
    [Header("等待")]
    public GameObject waitingUI;
    [Header("准备")]
    public GameObject readyingUI;
    [Header("胜利")]
    public GameObject victoryUI;
    [Header("胜利相机")]
    public GameObject victoryCamera;

    void Update()
    {
        GameState state = GameManager.Instance.gameState;
        waitingUI.SetActive(state == GameState.GameStateNone);
        readyingUI.SetActive(state == GameState.GameStateReadying);
        bool victory = state == GameState.GameStateResult && GameManager.Instance.carsController.Victory();
        victoryUI.SetActive(victory);
        victoryCamera.SetActive(victory);
    }
}
