/// <summary>
/// Five history entry kinds, valued 0 to 4 in declaration order.
/// </summary>
public enum HistoryItemType
{
    Description,
    Tip,
    NewWeapon,
    NewZombie,
    Empty
}
