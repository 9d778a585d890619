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

	public LevelData()
	{
	}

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
	public static readonly Levels Instance = new Levels();

	/// <summary>
	/// The game's levels with their default ("normal") star thresholds.
	/// </summary>
	private List<LevelData> levels = new List<LevelData>()
	{
		new LevelData(new LevelParams(PrefsKeys.LevelType.House,0,0), 1,5000,8000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.Garden,0,0), 4000,8000,12000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.House,1,0), 8000,14000,25000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.Garden,2,0), 20000,35000,55000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.Garden,3,0), 35000,55000,75000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.Garden,4,0), 50000,65000,100000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.House,1000,0), 50000,58000,65000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.Garden,1000,0), 55000,60000,65000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.House,1001,0), 75000,90000,110000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.Garden,1002,0), 110000,125000,140000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.Garden,1003,0), 140000,160000,180000),
		new LevelData(new LevelParams(PrefsKeys.LevelType.Garden,1004,0), 160000,200000,240000)
	};

	/// <summary>
	/// The level with the same type and numbers, or null.
	/// </summary>
	public LevelData getLevelData(LevelParams levelParams)
	{
		return levels.Find(l => l.levelParams.type == levelParams.type && l.levelParams.number == levelParams.number
			&& l.levelParams.subNumber == levelParams.subNumber);
	}
}
