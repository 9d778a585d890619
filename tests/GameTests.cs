/*
 * xUnit tests that drive the game's scripts through the Engine frame loop, with a temporary folder
 * serving as the CDN through a file URL. That folder holds a BundleData.txt and two zip bundles.
 * The constructor resets PlayerPrefs, the A/B test lists, the sign-in flag and the cloud copy, and
 * then calls Launch, so each test begins as a first launch. Parallel runs are turned off because
 * all of this state is static.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// xUnit builds a new GameTests for every test, so each test gets its own folder.
	/// </summary>
	private string cdn = Directory.CreateTempSubdirectory().FullName;

	public GameTests()
	{
		PlayerPrefs.DeleteAll();
		ABTestSettings.activeTests = new List<ABTest>();
		ABTestSettings.lastServerResponse = new List<ABTest>();
		BrainCloudConnect.Instance.emailAuthenticated = false;
		CloudPrefsManager.Instance.cloudABTests = null;

		// The test on the download screen later reads the 3 given here for Level_2 back from
		// prefs.
		File.WriteAllText(Path.Combine(cdn, "BundleData.txt"), "Level_1 1\nLevel_2 3\n");
		MakeBundle("Level_1", "background.png");
		MakeBundle("Level_2", "level2.png");
		// AbsoluteUri gives a file URL, which WWW reads straight from disk because Uri.IsFile is
		// true.
		AssetBundleConfig.CDN_URLS = new List<string>() { new System.Uri(cdn).AbsoluteUri };
		Launch();
	}

	private void MakeBundle(string name, string entry)
	{
		// Each bundle is a zip with one empty entry, read back as a Texture named after the entry
		// without its extension: "background.png" gives "background".
		using (ZipArchive zip = ZipFile.Open(Path.Combine(cdn, name + ".assetBundle"), ZipArchiveMode.Create))
			zip.CreateEntry(entry);
	}

	// A new launch of the game: the bundle lists as shipped.
	private static void Launch()
	{
		AssetBundleConfig.currentCDN = 0;
		AssetBundleConfig.SCENE_BUNDLES = new List<string>() { "Level_1", "Level_2" };
		// PlayerPrefs and the WWW cache are left as they are, so a later Launch sees what an
		// earlier run recorded.
		AssetBundleConfig.DOWNLOADED_SCENE_BUNDLES = new List<string>();
		AssetBundleConfig.LOADED_ASSET_BUNDLES = new List<string>();
	}

	// Plays the download screen as the example does, until the main menu has run a frame.
	private static void RunLoader()
	{
		Engine.sceneLoaded = Program.BuildScene;
		// The first Frame only switches to Loader and builds it. The loop then allows up to 1000
		// frames and sleeps so the background reads can finish.
		Application.LoadLevel("Loader");
		Engine.Frame();
		for (int frame = 0; frame < 1000 && Application.loadedLevelName != SceneManager.mainMenu; frame++)
		{
			Engine.Frame();
			Thread.Sleep(2);
		}
		Assert.Equal(SceneManager.mainMenu, Application.loadedLevelName);
		// This extra frame runs the main menu's Awake and Start.
		Engine.Frame();
	}

	[Fact]
	public void DownloadScreenRecordsBundlesAndNextLaunchLoadsThemFromCache()
	{
		RunLoader();
		// The recorded URL is a file URL, so it is compared through LocalPath. TrimEnd removes any
		// trailing slash from the folder path.
		Assert.Equal(cdn.TrimEnd('/') + "/Level_2.assetBundle", new System.Uri(PrefsKeysBackend.getDownloadedBundleUrl("Level_2")).LocalPath);
		Assert.Equal(3, PrefsKeysBackend.getDownloadedBundleVersion("Level_2"));
		Assert.Equal(1, PlayerPrefs.GetInt("bundles_downloaded_" + Application.version, 0));
		// Expects the loader to have emptied SCENE_BUNDLES after the first download.
		Assert.Empty(AssetBundleConfig.SCENE_BUNDLES);

		// With the bundle files gone, the second run can only succeed from the WWW cache, which is
		// keyed by URL and version.
		File.Delete(Path.Combine(cdn, "Level_1.assetBundle"));
		File.Delete(Path.Combine(cdn, "Level_2.assetBundle"));
		Launch();
		RunLoader();
		Assert.Equal(new[] { "Level_1", "Level_2" }, AssetBundleConfig.LOADED_ASSET_BUNDLES);
		Assert.Equal(new[] { "Level_1", "Level_2" }, AssetBundleConfig.DOWNLOADED_SCENE_BUNDLES);

		// Expects unloading to drop Level_1 and reloading to append it after Level_2, which stays
		// loaded.
		AssetBundleLoader.UnloadDownloadedBundle("Level_1");
		Assert.Equal(new[] { "Level_2" }, AssetBundleConfig.LOADED_ASSET_BUNDLES);
		AssetBundleLoader.ReloadExistingAssetBundles();
		Assert.Equal(new[] { "Level_2", "Level_1" }, AssetBundleConfig.LOADED_ASSET_BUNDLES);
	}

	[Fact]
	public void PreviewTextureComesFromDownloadedBundleOnly()
	{
		RunLoader();
		// Replaced points at a recorded bundle that holds "background". Kept names Level_9, which
		// was never recorded. After one frame only Replaced should change.
		UITexture replaced = new GameObject("Replaced").AddComponent<UITexture>();
		replaced.mainTexture = new Texture { name = "scene" };
		UitextureReplacer replacer = replaced.gameObject.AddComponent<UitextureReplacer>();
		replacer.bundleName = "Level_1";
		replacer.texName = "background";
		UITexture kept = new GameObject("Kept").AddComponent<UITexture>();
		kept.mainTexture = replaced.mainTexture;
		kept.gameObject.AddComponent<UitextureReplacer>().bundleName = "Level_9";
		Engine.Frame();
		Assert.Equal("background", replaced.mainTexture.name);
		Assert.Equal("scene", kept.mainTexture.name);
	}

	[Fact]
	public void PauseAndResumeReportTheDownload()
	{
		// Output is captured because the analytics reports go through Debug.Log, which writes to
		// the console.
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		Engine.sceneLoaded = Program.BuildScene;
		Application.LoadLevel("Loader");
		Engine.Frame();
		// The first frame switches to Loader and the second runs its Awake and Start, so the
		// download has begun before the pause.
		Engine.Frame();
		Engine.Pause(true);
		Engine.Pause(false);
		System.Console.SetOut(console);
		Assert.Contains("paused after", log.ToString());
		Assert.Contains("resumed after", log.ToString());
		// Switching away destroys the loader, because Engine's state is static and survives into
		// the next test.
		Application.LoadLevel(SceneManager.mainMenu);
		Engine.Frame();
	}

	/// <summary>
	/// Only the id, the variant and the last flag vary between the tests built here.
	/// </summary>
	private static ABTest Test(string id, bool activeForNew, string variant = "a")
	{
		return new ABTest(id, variant, 1, true, activeForNew);
	}

	[Fact]
	public void MergeKeepsRemovesAndAddsTestsAndSavesThem()
	{
		ABTestSettings.applyMultipleABTests(new List<ABTest>() { Test("KEPT", true), Test("GONE", true) });
		ABTestSettings.activeTests.Add(new ABTest("OFF", "a", 1, false, true));
		ABTestSettings.applyMultipleABTests(new List<ABTest>() { Test("KEPT", false), Test("NEW", true), Test("LATE", false),
			new ABTest("IDLE", "a", 1, false, true) });

		// Expects KEPT, already active, to stay although the answer gives it false last, and GONE,
		// missing from the answer, to go. NEW should join, while LATE, IDLE and the hand-added OFF
		// are left out.
		Assert.Equal(new[] { "KEPT", "NEW" }, ABTestSettings.activeTests.ConvertAll(t => t.id));
		Assert.Equal("KEPT,NEW", PrefsKeysBackend.getAbtestIDS());
		Assert.False(PrefsKeysBackend.getAbtestEnabled("GONE"));
		// No one is signed in, so no cloud copy is expected.
		Assert.Null(CloudPrefsManager.Instance.cloudABTests);

		// Reading prefs back must give the same list, which shows the merge saved it.
		ABTestSettings.readAbtestsFromPrefs();
		Assert.Equal(new[] { "KEPT", "NEW" }, ABTestSettings.activeTests.ConvertAll(t => t.id));
		Assert.True(ABTestSettings.getIfAnyTestIsActive());
	}

	[Fact]
	public void AfterSignInThePlayersTestsReplaceTheLocalOnes()
	{
		// Not signed in yet, and the player's test is still expected to be enabled in prefs.
		ABTestSettings.parseMultipleABTestsAfterLogin(new List<ABTest>() { Test("OWN", true) });
		Assert.True(PrefsKeysBackend.getAbtestEnabled("OWN"));
		ABTestSettings.applyMultipleABTests(new List<ABTest>() { Test("SHARED", true, "server") });
		BrainCloudConnect.Instance.emailAuthenticated = true;
		// After sign-in, a null list is expected to keep the server's variant and write no cloud
		// copy.
		ABTestSettings.parseMultipleABTestsAfterLogin(null);
		Assert.Equal("server", ABTestSettings.activeTests[0].variant);
		Assert.Null(CloudPrefsManager.Instance.cloudABTests);

		// The player's list then wins: SHARED takes the player's variant, OWN ends up disabled in
		// prefs, and the result is saved as the cloud copy.
		ABTestSettings.parseMultipleABTestsAfterLogin(new List<ABTest>() { Test("SHARED", true, "player"), Test("OWN", true) });
		Assert.Single(ABTestSettings.activeTests);
		Assert.Equal("player", ABTestSettings.activeTests[0].variant);
		Assert.Equal("player", PrefsKeysBackend.getAbtestVariantName("SHARED"));
		Assert.False(PrefsKeysBackend.getAbtestEnabled("OWN"));
		Assert.Equal(ABTestSettings.activeTests, CloudPrefsManager.Instance.cloudABTests);
	}

	[Fact]
	public void PickVariantNeverPicksAZeroWeight()
	{
		// A hundred draws with weights 0 and 2 must all pick "always", and an empty list gives an
		// empty name.
		List<ABVariant> variants = new List<ABVariant>() { new ABVariant("never", 0), new ABVariant("always", 2) };
		for (int i = 0; i < 100; i++)
			Assert.Equal("always", ABTestSettings.pickVariant(variants));
		Assert.Equal("", ABTestSettings.pickVariant(new List<ABVariant>()));
	}

	[Fact]
	public void DifficultyVariantSetsTheStarThresholds()
	{
		// Thresholds are reset first because Levels.Instance and its LevelData objects are shared
		// by all tests.
		DifficultyTestProcessor.processDifficultyTest("normal");
		LevelData garden = Levels.Instance.getLevelData(new LevelParams(PrefsKeys.LevelType.Garden, 1004, 0));
		// An unknown variant is expected to leave Garden 1004 at its normal 160000, 200000 and
		// 240000.
		ABTestSettings.applyMultipleABTests(new List<ABTest>() { Test("DIFFICULTY001", true, "unknown") });
		Assert.Equal(new[] { 160000, 200000, 240000 }, new[] { garden.pointsOneStar, garden.pointsTwoStar, garden.pointsThreeStar });

		// activeTests is emptied so DIFFICULTY001 arrives as a new test carrying the "hard"
		// variant.
		ABTestSettings.activeTests = new List<ABTest>();
		ABTestSettings.applyMultipleABTests(new List<ABTest>() { Test("DIFFICULTY001", true, "hard") });
		Assert.Equal(new[] { 175000, 220000, 250000 }, new[] { garden.pointsOneStar, garden.pointsTwoStar, garden.pointsThreeStar });
		// House 7 is not among the levels, so the lookup gives null.
		Assert.Null(Levels.Instance.getLevelData(new LevelParams(PrefsKeys.LevelType.House, 7, 0)));
		// Restores the normal thresholds for later tests.
		DifficultyTestProcessor.processDifficultyTest("normal");
	}
}
