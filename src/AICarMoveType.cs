// ai 行动方式
public enum AICarMoveType
{
    //随机定位点
    AICarMoveTypeRandom,
    //追随目标
    AICarMoveTypeFollow
}
