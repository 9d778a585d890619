// Stand-in for the Bundle Manager plug-in's DownloadManager: reads the built bundles from the CDN's
// BundleData.txt (one "name version" a line), downloads requested bundles through the WWW cache and
// hands each finished one to AssetBundleLoader.SaveDownloadedUrl.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BundleData
{
	public string name;
	public int version;
}

public class DownloadManager : MonoBehaviour
{
	private static DownloadManager instance;

	public static DownloadManager Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("DownloadManager").AddComponent<DownloadManager>();
			return instance;
		}
	}

	public bool ConfigLoaded;
	public BundleData[] BuiltBundles;
	private WWW config;
	private Dictionary<string, WWW> requests = new Dictionary<string, WWW>();
	private List<string> handedOn = new List<string>();

	void Awake()
	{
		config = new WWW(AssetBundleConfig.GetCurrentURL("/BundleData.txt", true));
	}

	void Update()
	{
		if (!ConfigLoaded && config.isDone && config.error == null)
		{
			List<BundleData> bundles = new List<BundleData>();
			foreach (string line in Encoding.UTF8.GetString(config.bytes).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				string[] fields = line.Split(' ');
				bundles.Add(new BundleData { name = fields[0], version = int.Parse(fields[1]) });
			}
			BuiltBundles = bundles.ToArray();
			ConfigLoaded = true;
		}

		foreach (KeyValuePair<string, WWW> request in requests)
		{
			if (GetWWW(request.Key) != null && !handedOn.Contains(request.Key))
			{
				handedOn.Add(request.Key);
				BundleData bundle = Built(request.Key);
				AssetBundleLoader.SaveDownloadedUrl(bundle.name, bundle.version);
			}
		}
	}

	private BundleData Built(string url)
	{
		return Array.Find(BuiltBundles, b => b.name + ".assetBundle" == url);
	}

	public void StartDownload(string url)
	{
		if (!requests.ContainsKey(url))
			requests[url] = WWW.LoadFromCacheOrDownload(AssetBundleConfig.GetCurrentURL("/" + url, true), Built(url).version);
	}

	public bool IsUrlRequested(string url)
	{
		return requests.ContainsKey(url);
	}

	public WWW GetWWW(string url)
	{
		WWW www;
		if (requests.TryGetValue(url, out www) && www.isDone && www.error == null)
			return www;
		return null;
	}

	public float ProgressOfBundles(string[] urls)
	{
		if (urls.Length == 0)
			return 1;
		float sum = 0;
		foreach (string url in urls)
			sum += requests.ContainsKey(url) ? requests[url].progress : 0;
		return sum / urls.Length;
	}
}
