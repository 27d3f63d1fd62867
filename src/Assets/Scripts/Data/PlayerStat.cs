/// <summary>
/// Stats whose values PlayerProperties derives from the player's level.
/// </summary>
public enum PlayerStat {
	LIFE,
	SPEED
}
