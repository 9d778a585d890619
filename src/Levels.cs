/*
 * Defines a level's identity (type, number, sub-number), its three star score thresholds, and a
 * modifier carrying the same three numbers. Levels keeps one LevelData per entry of
 * DifficultyTestProcessor.normalModifier and looks them up by value.
 */
using System.Collections.Generic;

public class LevelParams
{
	public PrefsKeys.LevelType type;
	public int number;
	public int subNumber;

	public LevelParams(PrefsKeys.LevelType t_type, int t_number, int t_subNumber)
	{
		type = t_type;
		number = t_number;
		subNumber = t_subNumber;
	}
}

public class LevelData
{
	public LevelParams levelParams;
	public int pointsOneStar;
	public int pointsTwoStar;
	public int pointsThreeStar;

	public LevelData(LevelParams t_levelParams, int oneStar, int twoStar, int threeStar)
	{
		levelParams = t_levelParams;
		pointsOneStar = oneStar;
		pointsTwoStar = twoStar;
		pointsThreeStar = threeStar;
	}
}

public class LevelDifficultyModifier
{
	public LevelParams levelParams;
	public int star1;
	public int star2;
	public int star3;

	public LevelDifficultyModifier(LevelParams t_levelParams, int t_star1, int t_star2, int t_star3)
	{
		levelParams = t_levelParams;
		star1 = t_star1;
		star2 = t_star2;
		star3 = t_star3;
	}
}

public class Levels
{
	/// <summary>
	/// The list is copied from normalModifier once, when Instance is first created. LevelData
	/// objects are handed out by reference, so changing their points changes what every later
	/// lookup returns.
	/// </summary>
	public static readonly Levels Instance = new Levels();

	/// <summary>
	/// The game's levels, the twelve that DifficultyTestProcessor names, with their default ("normal")
	/// star thresholds.
	/// </summary>
	private List<LevelData> levels = DifficultyTestProcessor.normalModifier.ConvertAll(m => new LevelData(m.levelParams, m.star1, m.star2, m.star3));

	/// <summary>
	/// The level with the same type and numbers, or null.
	/// </summary>
	public LevelData getLevelData(LevelParams levelParams)
	{
		// Fields are compared rather than references, since callers pass freshly built
		// LevelParams, as the tests do. If two entries match, the first in list order wins.
		return levels.Find(l => l.levelParams.type == levelParams.type && l.levelParams.number == levelParams.number
			&& l.levelParams.subNumber == levelParams.subNumber);
	}
}
