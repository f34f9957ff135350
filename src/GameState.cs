// 游戏状态
public enum GameState
{
    /// <summary>
    /// GameManager starts in this state and leaves it once UIManager.hasReady turns true.
    /// </summary>
    GameStateNone,
    GameStateReadying,
    GameStatePlaying,
    GameStateResult,
    GameStateRewardAd
}
