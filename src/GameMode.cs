// 游戏模式
public enum GameMode
{
    GameModeNormal,
    //限时模式
    GameModeArena1,
    GameModeDeathMatch
}
