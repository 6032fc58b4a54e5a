/// <summary>
/// Reward kinds; each value is a slots table type (7, no prize, is only used as a number).
/// </summary>
public enum RewardItemType
{
    Gold = 1,
    Diamond = 2,
    SkinPart = 3,
    ManSkin = 4,
    Car = 5,
    CarSkin1 = 5,
    CarSkin = 6,
    CarSkin2 = 6,
}
