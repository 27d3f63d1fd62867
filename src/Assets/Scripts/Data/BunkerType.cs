/// <summary>
/// Bit flags, so one bunker value can combine heliport, store and wood.
/// </summary>
[System.Flags]
public enum BunkerType
{
    Heliport = 1,
    Store = 2,
    Wood = 4
}
