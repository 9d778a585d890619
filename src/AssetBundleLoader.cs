/*
 * Runs the bundle download screen: Start waits for the download configuration, requests every
 * pending scene bundle, then polls each frame, feeding progress to the GUI, until each has a WWW,
 * and loads the main menu. Meanwhile a repeating connection check notices a drop after progress
 * began, checks again later, and if progress has stalled moves to the next CDN and reloads the
 * scene. Static helpers save downloaded bundle URLs, move names between AssetBundleConfig's
 * pending and downloaded lists, and load or unload those bundles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleLoader : MonoBehaviour
{
	public AssetBundleGUI GUI;
	/// <summary>
	/// Set when Start runs; base for every elapsed time shown or reported.
	/// </summary>
	private float timeStarted;
	private bool connectionLost;

	private float lastProgress;
	/// <summary>
	/// Latest polled scene progress; lastProgress keeps its value from when the connection dropped.
	/// </summary>
	private float progressOfScenes;

	private const float CHECK_CONNECTION_INTERVAL = 5.0f;
	private const float CHECK_PROGRESS_INTERVAL = 8.0f;

	/// <summary>
	/// Bundles loaded from saved URLs, kept by name so they can be unloaded.
	/// </summary>
	private static Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

	private void Update()
	{
		GUI.setDEBUG_Tme(UnityEngine.Time.time - timeStarted);
	}

	void checkConnection()
	{
		connectionLost = !ConnectionChecker.isConnectedToInternet();

		// Drops before any progress are ignored; otherwise repeating checks stop and one progress
		// check follows eight seconds later.
		if (connectionLost && progressOfScenes > 0.0f)
		{
			lastProgress = progressOfScenes;
			CancelInvoke("checkConnection");
			Invoke("checkProgress", CHECK_PROGRESS_INTERVAL);
		}
	}

	void checkProgress()
	{
		connectionLost = !ConnectionChecker.isConnectedToInternet();

		// With no connection and no progress since the drop, the next CDN is tried; the reloaded
		// scene polls again.
		if (connectionLost && lastProgress == progressOfScenes)
		{
			StartCoroutine(changeCDN());
			return;
		}

		// Connection is back or progress moved, so repeating checks resume.
		InvokeRepeating("checkConnection", CHECK_CONNECTION_INTERVAL, CHECK_CONNECTION_INTERVAL);
	}

	/// <summary>
	/// Marks and loads each bundle with a saved URL, then strips downloaded names from the pending
	/// lists in separate loops, as a List cannot change while foreach walks it.
	/// </summary>
	public static void removeDownloadedBundlesFromList()
	{
		foreach (string levelBundleName in AssetBundleConfig.SCENE_BUNDLES)
		{
			if (PrefsKeysBackend.getDownloadedBundleUrl (levelBundleName) != string.Empty)
			{
				AssetBundleConfig.DOWNLOADED_SCENE_BUNDLES.Add (levelBundleName);
				LoadDownloadedBundleIfNeeded (levelBundleName);
			}
		}

		foreach (string bundleName in AssetBundleConfig.ASSET_BUNDLES)
		{
			if (PrefsKeysBackend.getDownloadedBundleUrl (bundleName) != string.Empty)
			{
				AssetBundleConfig.DOWNLOADED_ASSET_BUNDLES.Add (bundleName);
				LoadDownloadedBundleIfNeeded (bundleName);
			}
		}
		
		foreach (string bundleName in AssetBundleConfig.DOWNLOADED_ASSET_BUNDLES)
		{
			if (AssetBundleConfig.ASSET_BUNDLES.Contains(bundleName))
			{
				AssetBundleConfig.ASSET_BUNDLES.Remove(bundleName);
			}
		}

		foreach (string levelBundleName in AssetBundleConfig.DOWNLOADED_SCENE_BUNDLES)
		{
			if (AssetBundleConfig.SCENE_BUNDLES.Contains(levelBundleName))
			{
				AssetBundleConfig.SCENE_BUNDLES.Remove(levelBundleName);
			}
		}
	}

	IEnumerator changeCDN()
	{
		yield return new WaitForSeconds(0.3f);
		// Past the last CDN nothing reloads and the scene stays as it is.
		AssetBundleConfig.currentCDN++;
		if (AssetBundleConfig.currentCDN < AssetBundleConfig.CDN_URLS.Count)
		{
			Application.LoadLevel(Application.loadedLevelName);
		}
	}

	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Awake runs before Start, so downloaded bundles leave the pending lists before any
		// download is requested.
		removeDownloadedBundlesFromList();
	}

	private IEnumerator Start()
	{
		timeStarted = UnityEngine.Time.time;

		// Downloads cannot start before the configuration loads, so Start yields each frame until
		// then.
		while (!DownloadManager.Instance.ConfigLoaded)
		{
			yield return null;
		}

		InvokeRepeating("checkConnection", CHECK_CONNECTION_INTERVAL, CHECK_CONNECTION_INTERVAL);
		AnalyticsController.reportBundleDownloadStarted();

		string sceneBundleName = "Level_1.assetBundle";

		for (int i=0; i<AssetBundleConfig.SCENE_BUNDLES.Count; i++)
		{
			DownloadManager.Instance.StartDownload(AssetBundleConfig.SCENE_BUNDLES[i]+".assetBundle");
		}

		for (int i=0; i<AssetBundleConfig.SCENE_BUNDLES.Count; i++)
		{
			if(!AssetBundleConfig.DOWNLOADED_ASSET_BUNDLES.Contains(sceneBundleName))
			{
				if(!DownloadManager.Instance.IsUrlRequested(AssetBundleConfig.SCENE_BUNDLES[i]+".assetBundle"))
				{
					UnityEngine.Debug.LogError("TEST:IsUrlRequested() ["+AssetBundleConfig.SCENE_BUNDLES[i]+"] ERORR");
				}
				else
				{
					UnityEngine.Debug.Log("TEST:IsUrlRequested() ["+AssetBundleConfig.SCENE_BUNDLES[i]+"] test finished.");
				}
			}
		}

		bool sceneBundleSucceed = false;
		do
		{
			sceneBundleSucceed = true;
			for (int i=0; i<AssetBundleConfig.SCENE_BUNDLES.Count; i++)
			{
				sceneBundleName = AssetBundleConfig.SCENE_BUNDLES[i];
				WWW tempwww = DownloadManager.Instance.GetWWW(sceneBundleName+".assetBundle");
				if (tempwww == null)
				{
					sceneBundleSucceed = false;
				}

				if (tempwww != null)
				{
					AssetBundle sceneBundle = tempwww.assetBundle;
				}
			}

			List<string> sceneBundles = new List<string>();
			for (int i=0; i<AssetBundleConfig.SCENE_BUNDLES.Count; i++)
			{
				sceneBundleName = AssetBundleConfig.SCENE_BUNDLES[i];
				sceneBundles.Add(sceneBundleName+".assetBundle");
			}

			progressOfScenes = DownloadManager.Instance.ProgressOfBundles(sceneBundles.ToArray());
			
			// Scales progress to a label index; the check keeps it in range at full progress.
			// Example: four labels, progress 0.6 gives index 2, while 1.0 gives 4 and no label.
			if (progressOfScenes*AssetBundleConfig.DOWNLOAD_PROGRESS_LABELS.Count < AssetBundleConfig.DOWNLOAD_PROGRESS_LABELS.Count)
			{
				GUI.updateDownloadState(AssetBundleConfig.DOWNLOAD_PROGRESS_LABELS[(int)(progressOfScenes * AssetBundleConfig.DOWNLOAD_PROGRESS_LABELS.Count)]+"...");			
			}

			GUI.updateSlider(progressOfScenes);
			
			yield return null;
			
		} while (!sceneBundleSucceed);
		
		if (DownloadManager.Instance.ConfigLoaded)
		{
			BundleData[] bundles = DownloadManager.Instance.BuiltBundles;

			// A built bundle count that differs from all four lists together is only logged.
			if (bundles != null && bundles.Length == AssetBundleConfig.ASSET_BUNDLES.Count + AssetBundleConfig.SCENE_BUNDLES.Count
			    + AssetBundleConfig.DOWNLOADED_ASSET_BUNDLES.Count + AssetBundleConfig.DOWNLOADED_SCENE_BUNDLES.Count)
			{
				if (AssetBundleConfig.ASSET_BUNDLES.Count > 0)
				{
					foreach (string bundleName in AssetBundleConfig.ASSET_BUNDLES)
					{
					}
				}
					
				if (AssetBundleConfig.SCENE_BUNDLES.Count > 0)
				{
					foreach (string bundleName in AssetBundleConfig.SCENE_BUNDLES)
					{
					}
				}
			}
			else
			{
				UnityEngine.Debug.LogError("TEST: BuiltBundles ERORR");
			}
		}

		string sourceName = AssetBundleConfig.GetCurrentURL(string.Empty, true);
		
		AnalyticsController.reportBundleDownloadCompleted(UnityEngine.Time.time - timeStarted, sourceName);

		yield return new WaitForSeconds(0.1f);

		Application.LoadLevel(SceneManager.mainMenu);
		PrefsKeysBackend.setBundlesDownloadedForCurrentVersion(true);
	}

	/// <summary>
	/// Saves the URL on the current CDN and the version, then moves the name from its pending to
	/// its downloaded list and adds it to LOADED_ASSET_BUNDLES. Example: bundle X with base U saves
	/// U/X.assetBundle.
	/// </summary>
	public static void SaveDownloadedUrl(string bundleName, int version)
	{
		string urlFinal = AssetBundleConfig.GetCurrentURL(string.Empty, true);
		
		string bundleUrl = urlFinal+"/"+bundleName+".assetBundle";
		
		PrefsKeysBackend.setDownloadedBundleUrl(bundleName, bundleUrl);
		PrefsKeysBackend.setDownloadedBundleVersion(bundleName, version);

		if (AssetBundleConfig.SCENE_BUNDLES.Contains(bundleName))
		{
			AssetBundleConfig.SCENE_BUNDLES.Remove(bundleName);
			AssetBundleConfig.DOWNLOADED_SCENE_BUNDLES.Add(bundleName);
			AssetBundleConfig.LOADED_ASSET_BUNDLES.Add(bundleName);
		}
		else if (AssetBundleConfig.ASSET_BUNDLES.Contains(bundleName))
		{
			AssetBundleConfig.ASSET_BUNDLES.Remove(bundleName);
			AssetBundleConfig.DOWNLOADED_ASSET_BUNDLES.Add(bundleName);
			AssetBundleConfig.LOADED_ASSET_BUNDLES.Add(bundleName);
		}
	}

	public static void ReloadExistingAssetBundles()
	{
		if (AssetBundleConfig.DOWNLOADED_ASSET_BUNDLES.Count > 0)
		{
			foreach (string bundleName in AssetBundleConfig.DOWNLOADED_ASSET_BUNDLES)
			{
				LoadDownloadedBundleIfNeeded(bundleName);
			}
		}
		
		if (AssetBundleConfig.DOWNLOADED_SCENE_BUNDLES.Count > 0)
		{
			foreach (string bundleName in AssetBundleConfig.DOWNLOADED_SCENE_BUNDLES)
			{
				LoadDownloadedBundleIfNeeded(bundleName);
			}
		}
	}

	public static void LoadDownloadedBundleIfNeeded(string bundleName)
	{
		// The loaded list stops a bundle loading twice.
		if (AssetBundleConfig.LOADED_ASSET_BUNDLES.Contains(bundleName))
			return;

		UnityEngine.Debug.Log("<color='green'>load downloaded bundle: "+PrefsKeysBackend.getDownloadedBundleUrl(bundleName)+"</color>");
		WWW currentwww = WWW.LoadFromCacheOrDownload(PrefsKeysBackend.getDownloadedBundleUrl(bundleName), PrefsKeysBackend.getDownloadedBundleVersion(bundleName));
		// On error the name stays unloaded, so a later call tries again; the WWW is disposed in
		// both cases.
		if (currentwww.error == null)
		{
			AssetBundle currentBundle = currentwww.assetBundle;
			currentBundle.LoadAll();
			loadedBundles[bundleName] = currentBundle;

			AssetBundleConfig.LOADED_ASSET_BUNDLES.Add(bundleName);
		}

		currentwww.Dispose();
	}

	public static void UnloadDownloadedBundle(string bundleName)
	{
		AssetBundle currentBundle;
		if (loadedBundles.TryGetValue(bundleName, out currentBundle))
		{
			// Unload(false) frees the bundle but keeps assets already loaded from it; the name is
			// unmarked even if none was stored.
			currentBundle.Unload(false);
			loadedBundles.Remove(bundleName);
		}
		
		AssetBundleConfig.LOADED_ASSET_BUNDLES.Remove(bundleName);
	}
	
	void OnApplicationPause(bool pause)
	{
		// Pausing reports elapsed time, whole percent and source URL; resuming omits the URL.
		// Example: progress 0.456 reports 45.
		if (pause)
		{
			AnalyticsController.reportBundleDownloadAppQuit(Time.time - timeStarted, Mathf.FloorToInt(progressOfScenes*100.0f), AssetBundleConfig.GetCurrentURL(string.Empty, true));
		}
		else
		{
			AnalyticsController.reportBundleDownloadAppResume(Time.time - timeStarted, Mathf.FloorToInt(progressOfScenes*100.0f));
		}
	}
}
