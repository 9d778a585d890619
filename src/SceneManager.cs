/// <summary>
/// Holds the main menu's scene name, compared against Application.loadedLevelName.
/// </summary>
public static class SceneManager
{
	public const string mainMenu = "MainMenu";
}
