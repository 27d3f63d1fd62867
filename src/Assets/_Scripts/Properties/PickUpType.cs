/// <summary>
/// Pick-up kinds; Gold is another name for Coins, and both have value 2.
/// </summary>
public enum PickUpType
{
    None,
    Weapon,
    Coins,
    Gold = Coins,
    Life,
    ADN,
    Survivor
}
