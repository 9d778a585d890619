// Stand-in for the game's analytics services: each report logs its event and values.
using UnityEngine;

public static class AnalyticsController
{
	public static void reportBundleDownloadStarted()
	{
		Debug.Log("Analytics: bundle download started");
	}

	public static void reportBundleDownloadCompleted(float seconds, string source)
	{
		Debug.Log("Analytics: bundle download completed in " + seconds + " s from " + source);
	}

	public static void reportBundleDownloadAppQuit(float seconds, int percent, string source)
	{
		Debug.Log("Analytics: bundle download paused after " + seconds + " s at " + percent + "% from " + source);
	}

	public static void reportBundleDownloadAppResume(float seconds, int percent)
	{
		Debug.Log("Analytics: bundle download resumed after " + seconds + " s at " + percent + "%");
	}
}

public class UnityAnalyticsController
{
	public static readonly UnityAnalyticsController Instance = new UnityAnalyticsController();

	public void reportAbTestAppAuthenticated(string id, string variant)
	{
		Debug.Log("Analytics: A/B test " + id + " variant " + variant);
	}
}
