/// <summary>
/// Zone kinds; Bunker, value zero, is the only one.
/// </summary>
public enum ZoneType
{
	Bunker
}
