/// <summary>
/// Holds the level type enum used by LevelParams; None is its default value.
/// </summary>
public static class PrefsKeys
{
	public enum LevelType
	{
		None,
		House,
		Garden
	}
}
