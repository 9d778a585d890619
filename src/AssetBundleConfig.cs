/*
 * Holds the shared, changeable lists of scene and asset bundle names and the CDN base URLs.
 * GetCurrentURL builds a full URL by appending a path to one of those bases.
 */
using System.Collections.Generic;

public static class AssetBundleConfig
{
	public static List<string> SCENE_BUNDLES = new List<string>() { "Level_1", "Level_2" };
	public static List<string> ASSET_BUNDLES = new List<string>();
	public static List<string> DOWNLOADED_SCENE_BUNDLES = new List<string>();
	public static List<string> DOWNLOADED_ASSET_BUNDLES = new List<string>();
	public static List<string> LOADED_ASSET_BUNDLES = new List<string>();

	public static List<string> DOWNLOAD_PROGRESS_LABELS = new List<string>() { "Connecting", "Downloading", "Unpacking", "Finishing" };

	/// <summary>
	/// The CDNs in the order they are tried; both point the game at this machine.
	/// </summary>
	public static List<string> CDN_URLS = new List<string>() { "http://localhost:8000", "http://localhost:8001" };
	public static int currentCDN = 0;

	public static string GetCurrentURL(string path, bool useCurrentCDN)
	{
		return (useCurrentCDN ? CDN_URLS[currentCDN] : CDN_URLS[0]) + path;
	}
}
