/// <summary>
/// Three states for a weapon: locked, locked for a time, or unlocked.
/// </summary>
public enum WeaponState
{
    LOCKED,
    LOCKED_BY_TIME,
    UNLOCKED
}
