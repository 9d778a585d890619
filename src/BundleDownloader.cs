using UnityEngine;

/// <summary>
/// Reads objects from the bundles that the download screen recorded in prefs.
/// </summary>
public class BundleDownloader
{
	public static readonly BundleDownloader Instance = new BundleDownloader();

	public bool getIfBundleWasDownloaded(string bundleName)
	{
		return PrefsKeysBackend.getDownloadedBundleUrl(bundleName) != string.Empty;
	}

	/// <summary>
	/// Null when the bundle is not in the cache or has no such object.
	/// </summary>
	public Object getObjectFromBundle(string bundleName, string objectName)
	{
		WWW www = WWW.LoadFromCacheOrDownload(PrefsKeysBackend.getDownloadedBundleUrl(bundleName), PrefsKeysBackend.getDownloadedBundleVersion(bundleName));
		if (www.error != null || www.assetBundle == null)
			return null;
		return www.assetBundle.Load(objectName);
	}
}
