/// <summary>
/// 车子信息: name and country shown on the car, and its kills this round.
/// </summary>
public class CarInfoItem
{
    public string Name;
    public string Country;
    public bool isPlayer;
    public int killed;
}
