// The host's part that the Unity engine plays in the game: builds each scene's objects and runs the frames.
// Usage: dotnet run --project example -- [answer.json [player.json]]
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Prints whatever tests readActiveAbtestList left in activeTests, before any scene has
		// run.
		ABTestSettings.readActiveAbtestList();
		PrintTests("Restored A/B tests");

		// This must be set before the first Frame. Engine calls sceneLoaded when the level
		// switches at the end of a frame, and without it the Loader scene would stay empty.
		Engine.sceneLoaded = BuildScene;
		// LoadLevel only records the name. The switch to Loader happens at the end of the first
		// Frame. The loop then runs about 60 frames a second, which gives the background downloads
		// time, until something loads the main menu.
		Application.LoadLevel("Loader");
		while (Application.loadedLevelName != SceneManager.mainMenu)
		{
			Engine.Frame();
			Thread.Sleep(16);
		}
		// This extra frame runs Awake and Start for the main menu objects that BuildScene added at
		// the end of the previous frame.
		Engine.Frame();

		// The server's answer in args[0] is always applied before the player's tests in args[1].
		if (args.Length > 0)
		{
			ABTestSettings.applyMultipleABTests(ReadTests(args[0]));
			PrintTests("A/B tests after the server's answer");
			PrintLevels();
		}
		if (args.Length > 1)
		{
			// The flag is set first because BrainCloudConnect.IsEmailAuthenticated simply returns
			// it.
			BrainCloudConnect.Instance.emailAuthenticated = true;
			ABTestSettings.parseMultipleABTestsAfterLogin(ReadTests(args[1]));
			PrintTests("A/B tests after sign-in");
			PrintLevels();
		}
	}

	/// <summary>
	/// Engine calls this with each newly loaded level name. Names other than Loader and the main
	/// menu build nothing.
	/// </summary>
	public static void BuildScene(string level)
	{
		if (level == "Loader")
		{
			AssetBundleGUI gui = new GameObject("Loader").AddComponent<AssetBundleGUI>();
			gui.timeLabel = new GameObject("Time").AddComponent<UILabel>();
			gui.stateLabel = new GameObject("State").AddComponent<UILabel>();
			gui.slider = new GameObject("Progress").AddComponent<UISlider>();
			// Setting GUI after AddComponent is early enough, because the loader's Awake and Start
			// only run at the next Engine.Frame.
			gui.gameObject.AddComponent<AssetBundleLoader>().GUI = gui;
		}
		else if (level == SceneManager.mainMenu)
		{
			GameObject preview = new GameObject("LevelPreview");
			// A named texture is set first so there is something to replace. The replacer is then
			// pointed at the "background" object of Level_1.
			preview.AddComponent<UITexture>().mainTexture = new Texture { name = "placeholder" };
			UitextureReplacer replacer = preview.AddComponent<UitextureReplacer>();
			replacer.bundleName = "Level_1";
			replacer.texName = "background";
		}
	}

	private static List<ABTest> ReadTests(string path)
	{
		// IncludeFields lets System.Text.Json fill public fields as well as properties. A file
		// holding just null gives a null list. Text that is not valid JSON throws JsonException.
		return JsonSerializer.Deserialize<List<ABTest>>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
	}

	private static void PrintTests(string title)
	{
		Console.WriteLine(title + ":");
		foreach (ABTest test in ABTestSettings.activeTests)
			Console.WriteLine("  " + test.id + " variant " + test.variant + ", dimension " + test.dimension);
	}

	private static void PrintLevels()
	{
		Console.WriteLine("Star thresholds:");
		// Each level comes from the normal modifier list but is printed with the thresholds
		// currently stored in Levels, which A/B tests may have changed.
		foreach (LevelDifficultyModifier modifier in DifficultyTestProcessor.normalModifier)
		{
			LevelData level = Levels.Instance.getLevelData(modifier.levelParams);
			Console.WriteLine("  " + level.levelParams.type + " " + level.levelParams.number + ": " + level.pointsOneStar + ", " + level.pointsTwoStar + ", " + level.pointsThreeStar);
		}
	}
}
