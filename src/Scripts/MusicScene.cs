/// <summary>
/// Two values that name the menu scene and the game scene for music.
/// </summary>
public enum MusicScene
{
	MENU,
	GAME
}
