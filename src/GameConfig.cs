public class GameConfig
{
    //ai 两条命的概率
    public static float aiRevive = 0.3f;
    //ai 名字
    public static string[] aiNames = { "Rocky", "Bolt", "Maple", "Nova", "Pepper", "Tank", "Ziggy" };
    //ai 国家, Resources/UI/Guoqi 下的国旗
    public static string[] countryCodes = { "CN", "US", "JP", "KR", "FR", "DE", "RU", "TH" };
}
