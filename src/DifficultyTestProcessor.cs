/*
 * Overwrites star point thresholds of a fixed set of levels with one of four tables chosen by
 * variant name. processDifficultyTest maps the variant to a table, and processModifiersList looks
 * up each entry's level through Levels and writes the entry's three values into that level's one-,
 * two- and three-star points. Unknown variants change nothing, and applying another variant later
 * simply overwrites the same fields again.
 */
using UnityEngine;
using System.Collections.Generic;

public class DifficultyTestProcessor : MonoBehaviour
{
	/// <summary>
	/// Each entry names a level by LevelParams and gives three rising point values; all four tables
	/// list the same twelve levels in the same order. This table asks the most, e.g. 60000, 75000
	/// and 100000 for the Garden, 4, 0 entry.
	/// </summary>
	public static List<LevelDifficultyModifier> hardModifier = new List<LevelDifficultyModifier>()
	{
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,0,0), 1,6000,12000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,0,0), 6000,12000,18000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1,0), 12000,20000,30000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,2,0), 27000,40000,60000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,3,0), 40000,55000,75000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,4,0), 60000,75000,100000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1000,0), 57000,62000,67000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1000,0), 60000,65000,70000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1001,0), 85000,95000,110000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1002,0), 120000,135000,145000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1003,0), 140000,160000,180000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1004,0), 175000,220000,250000)
	};
	
	/// <summary>
	/// Middle table; for the Garden, 4, 0 entry it asks 50000, 65000 and 100000.
	/// </summary>
	public static List<LevelDifficultyModifier> normalModifier = new List<LevelDifficultyModifier>()
	{
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,0,0), 1,5000,8000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,0,0), 4000,8000,12000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1,0), 8000,14000,25000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,2,0), 20000,35000,55000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,3,0), 35000,55000,75000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,4,0), 50000,65000,100000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1000,0), 50000,58000,65000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1000,0), 55000,60000,65000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1001,0), 75000,90000,110000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1002,0), 110000,125000,140000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1003,0), 140000,160000,180000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1004,0), 160000,200000,240000)
	};
	
	/// <summary>
	/// Lowest in every entry but the first House one, which all tables except hard share at 1, 5000
	/// and 8000.
	/// </summary>
	public static List<LevelDifficultyModifier> easyModifier = new List<LevelDifficultyModifier>()
	{
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,0,0), 1,5000,8000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,0,0), 3200,7000,10000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1,0), 6500,12000,20000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,2,0), 16000,30000,45000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,3,0), 22500,40000,60000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,4,0), 35000,55000,80000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1000,0), 40000,48000,55000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1000,0), 40000,50000,60000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1001,0), 60000,75000,100000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1002,0), 90000,110000,120000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1003,0), 100000,125000,150000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1004,0), 130000,160000,200000)
	};
	
	/// <summary>
	/// Its first four entries equal normal's; the rest lie between easy and normal, never above
	/// normal or below easy.
	/// </summary>
	public static List<LevelDifficultyModifier> quiteEasyModifier = new List<LevelDifficultyModifier>()
	{
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,0,0), 1,5000,8000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,0,0), 4000,8000,12000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1,0), 8000,14000,25000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,2,0), 20000,35000,55000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,3,0), 30000,45000,70000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,4,0), 42000,60000,80000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1000,0), 45000,52000,60000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1000,0), 48000,55000,62000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.House,1001,0), 67000,80000,100000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1002,0), 100000,115000,125000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1003,0), 110000,130000,150000),
		new LevelDifficultyModifier(new LevelParams(PrefsKeys.LevelType.Garden,1004,0), 140000,170000,200000)
	};
	
	public static void processModifiersList(List<LevelDifficultyModifier> modifiers)
	{
		LevelData ldata;
		for(int i=0;i<modifiers.Count;i++)
		{
			// Entries whose level is not found, or whose data has type None, are skipped; the rest
			// are written into the object getLevelData returns.
			ldata = Levels.Instance.getLevelData(modifiers[i].levelParams);
			if(ldata != null && ldata.levelParams.type != PrefsKeys.LevelType.None)
			{
				ldata.pointsOneStar = modifiers[i].star1;
				ldata.pointsTwoStar = modifiers[i].star2;
				ldata.pointsThreeStar = modifiers[i].star3;
			}
		}
	}

	public static void processDifficultyTest(string variant)
	{
		// The empty list is only a default; the switch either replaces it with a table or clears
		// isEnabled.
		List<LevelDifficultyModifier> difficultyModifiers = new List<LevelDifficultyModifier>();
		bool isEnabled = true;

		// Names match exactly and case-sensitively; "Easy" or an empty variant falls to default
		// and no level changes.
		switch(variant)
		{
		case "easy":
			difficultyModifiers = easyModifier;
			break;
		case "hard":
			difficultyModifiers = hardModifier;
			break;
		case "quiteEasy":
			difficultyModifiers = quiteEasyModifier;
			break;
		case "normal":
			difficultyModifiers = normalModifier;
			break;
		default:
			isEnabled = false;
			break;
		}

		if(isEnabled == true)
		{
			// Tables are only read, never edited, so switching variants later just rewrites the
			// thresholds.
			processModifiersList(difficultyModifiers);
		}
	}
}
