/*
 * Maps each A/B test field and each downloaded bundle to its own PlayerPrefs key, a fixed prefix
 * plus the test id or bundle name. Every setter writes straight through PlayerPrefs, and each
 * getter falls back to a fixed default when the key is missing.
 */
using UnityEngine;

public static class PrefsKeysBackend
{
	public static string getAbtestIDS()
	{
		return PlayerPrefs.GetString("abtest_ids", "");
	}

	public static void setAbtestIDS(string ids)
	{
		PlayerPrefs.SetString("abtest_ids", ids);
	}

	public static bool getAbtestEnabled(string id)
	{
		// Stored as 1 or 0. A missing key, or any stored number other than 1, reads as false.
		return PlayerPrefs.GetInt("abtest_enabled_" + id, 0) == 1;
	}

	public static void setAbtestEnabled(bool enabled, string id)
	{
		PlayerPrefs.SetInt("abtest_enabled_" + id, enabled ? 1 : 0);
	}

	public static int getAbtestDimension(string id)
	{
		// A test whose dimension was never stored reads as -1.
		return PlayerPrefs.GetInt("abtest_dimension_" + id, -1);
	}

	public static void setAbtestDimension(int dimension, string id)
	{
		PlayerPrefs.SetInt("abtest_dimension_" + id, dimension);
	}

	public static string getAbtestVariantName(string id)
	{
		return PlayerPrefs.GetString("abtest_variant_" + id, ABTestSettings.INACTIVE_VARIANT);
	}

	public static void setAbtestVariantName(string variant, string id)
	{
		PlayerPrefs.SetString("abtest_variant_" + id, variant);
	}

	public static string getDownloadedBundleUrl(string bundleName)
	{
		// string.Empty for a bundle never recorded; BundleDownloader.getIfBundleWasDownloaded
		// treats that as not downloaded.
		return PlayerPrefs.GetString("bundle_url_" + bundleName, string.Empty);
	}

	public static void setDownloadedBundleUrl(string bundleName, string url)
	{
		PlayerPrefs.SetString("bundle_url_" + bundleName, url);
	}

	public static int getDownloadedBundleVersion(string bundleName)
	{
		return PlayerPrefs.GetInt("bundle_version_" + bundleName, 0);
	}

	public static void setDownloadedBundleVersion(string bundleName, int version)
	{
		PlayerPrefs.SetInt("bundle_version_" + bundleName, version);
	}

	public static void setBundlesDownloadedForCurrentVersion(bool downloaded)
	{
		// The key includes Application.version, so a build with another version starts without
		// this flag.
		PlayerPrefs.SetInt("bundles_downloaded_" + Application.version, downloaded ? 1 : 0);
	}
}
