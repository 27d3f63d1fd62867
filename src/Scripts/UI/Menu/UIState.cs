/// <summary>
/// Lists the four menu sections: market, heliport, gifts and laboratory.
/// </summary>
public enum UIState
{
    MARKET,
    HELIPORT,
    GIFTS,
    LABORATORY
}
