// Stand-in for the brainCloud sign-in and cloud saves: the player counts as signed in by e-mail only once
// the host sets emailAuthenticated; the cloud copy of the A/B tests is kept here and logged.
using System.Collections.Generic;
using UnityEngine;

public class BrainCloudConnect
{
	public static readonly BrainCloudConnect Instance = new BrainCloudConnect();
	public bool emailAuthenticated;

	public bool IsEmailAuthenticated()
	{
		return emailAuthenticated;
	}
}

public class CloudPrefsManager
{
	public static readonly CloudPrefsManager Instance = new CloudPrefsManager();
	public List<ABTest> cloudABTests;

	public void updateMultipleABTests(List<ABTest> tests)
	{
		cloudABTests = new List<ABTest>(tests);
		Debug.Log("Cloud: " + cloudABTests.Count + " A/B tests saved");
	}
}
