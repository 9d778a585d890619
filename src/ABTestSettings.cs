/*
 * Keeps the shared list of active A/B tests, reconciles it with server responses and mirrors it
 * into preferences as a comma-joined id list plus enabled, dimension and variant values per id.
 * applyMultipleABTests keeps tests still active on the server, drops the rest, adds new ones
 * flagged active-for-new, saves, reports each to analytics and applies custom tests.
 * parseMultipleABTestsAfterLogin replaces the list outright, then replays the last response.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ABTestSettings
{
	/// <summary>
	/// Marks a placeholder test, which reading and saving skip.
	/// </summary>
	public const string DISABLED_TEST_ID = "EMPTY_TEST";
	public const string INACTIVE_VARIANT = "inactive";

	private static string id;
	private static string variant;
	private static int activeDimension = -1;

	private static bool isActive = false;
	
	public static List<ABTest> activeTests = new List<ABTest>();

	/// <summary>
	/// Copy of the list given to the latest applyMultipleABTests call, replayed after login.
	/// </summary>
	public static List<ABTest> lastServerResponse = new List<ABTest>();

	public static void applyTest(ABTest newTest)
	{
		activeTests.Add(newTest);
	}

	public static void applyMultipleABTests(List<ABTest> newTests)
	{
		// A fresh copy, since newTests itself loses entries below.
		lastServerResponse = new List<ABTest>();
		for (int i = 0; i < newTests.Count; i++)
		{
			lastServerResponse.Add(newTests[i]);
		}

		// Backwards so RemoveAt skips nothing. Locally inactive tests go; one the server still
		// lists as active stays with its local variant and leaves newTests so it is not added
		// twice; any other goes.
		for (int i=activeTests.Count-1;i>=0;i--)
		{
			ABTest newTest;
			if(activeTests[i].isActive == false)
			{
				desactivateTestInPrefs(activeTests[i]);
				activeTests.RemoveAt(i);
			}
			else if ( listContainsActiveABTestWithID( newTests,activeTests[i].id,out newTest,false) )
			{
				newTests = removeTestWithIDFromList(newTests, activeTests[i].id);
			}
			else
			{
				desactivateTestInPrefs(activeTests[i]);
				activeTests.RemoveAt(i);
			}
		}

		// Only tests both active and flagged active-for-new join; the backward walk adds them in
		// reverse order.
		for (int i = newTests.Count-1; i >= 0; i--)
		{
			if (newTests[i].isActive && newTests[i].isActiveForNew)
			{
				applyTest(newTests[i]);
			}
		}

		saveTestsInPrefs();

		for (int i=0;i<activeTests.Count;i++)
		{
			UnityAnalyticsController.Instance.reportAbTestAppAuthenticated(activeTests[i].id, activeTests[i].variant);
		}

		CustomABTestController.ApplyActiveCustomTests();

		if (BrainCloudConnect.Instance.IsEmailAuthenticated())
		{
			CloudPrefsManager.Instance.updateMultipleABTests(activeTests);
		}
	}

	private static List<ABTest> removeTestWithIDFromList(List<ABTest> abList, string id)
	{
		ABTest abTest;
		// Only an active entry with the id is removed; inactive ones stay.
		if (listContainsActiveABTestWithID(abList,id,out abTest))
		{
			abList.Remove(abTest);
		}
		return abList;
	}

	public static bool getIfAnyTestIsActive()
	{
		if (activeTests == null || activeTests.Count < 1)
			return false;

		return true;
	}

	public static bool listContainsActiveABTestWithID(List<ABTest> abList, string id, out ABTest newTest, bool activeForNewRequired = false)
	{
		// newTest starts as the placeholder and ends as the last entry with the id, even when
		// false follows an inactive match. With activeForNewRequired set, an active match also
		// needs isActiveForNew.
		newTest = new ABTest();
		for (int i=0;i<abList.Count;i++)
		{
			if (abList[i].id == id)
			{
				newTest = abList[i];
				if (abList[i].isActive)
				{
					if (abList[i].isActiveForNew || ! activeForNewRequired)
						return true;
				}
			}
		}
		return false;
	}

	public static void readAbtestsFromPrefs()
	{
		string abTestIDS = PrefsKeysBackend.getAbtestIDS();
		string [] ids = abTestIDS.Split(',');
		activeTests = new List<ABTest>();
		if (ids.Length < 1) return;
		ABTest newActiveTest;
		for (int i=0;i<ids.Length;i++)
		{
			newActiveTest = readTestFromPrefs(ids[i]);
			if (newActiveTest.id != DISABLED_TEST_ID && ! activeTests.Contains(newActiveTest))
				activeTests.Add(newActiveTest);
		}
	}

	private static ABTest readTestFromPrefs(string id)
	{
		ABTest test = new ABTest();
		test.dimension = PrefsKeysBackend.getAbtestDimension(id);
		test.isActive = PrefsKeysBackend.getAbtestEnabled(id);
		test.variant = PrefsKeysBackend.getAbtestVariantName(id);
		// The id is set only for an enabled test with a non-negative dimension; otherwise the
		// placeholder id stays and readAbtestsFromPrefs skips it.
		if (test.dimension > -1 && test.isActive)
		{
			test.id = id;
		}
		return test;
	}

	private static void desactivateTestInPrefs(ABTest test)
	{
		PrefsKeysBackend.setAbtestEnabled(false, test.id);
		string ids = PrefsKeysBackend.getAbtestIDS();
		if (ids.Contains("," + test.id))
		{
			ids = ids.Replace("," + test.id, string.Empty);
		}
		else if (ids.Contains ( test.id))
		{
			ids = ids.Replace(test.id, string.Empty);
		}
	}

	private static void saveTestInPrefs(ABTest test)
	{
		PrefsKeysBackend.setAbtestEnabled(test.isActive, test.id);
		PrefsKeysBackend.setAbtestDimension(test.dimension, test.id);
		PrefsKeysBackend.setAbtestVariantName( test.variant, test.id);
		string ids = PrefsKeysBackend.getAbtestIDS();
		if (ids.Contains("," + test.id))
		{
			ids = ids.Replace("," + test.id, string.Empty);
		}
		else if (ids.Contains ( test.id))
		{
			ids = ids.Replace(test.id, string.Empty);
		}
	}

	private static void saveTestsInPrefs()
	{
		// Builds the comma-joined list readAbtestsFromPrefs splits, e.g. "A,B" for tests A and B,
		// saving each test's fields under its id.
		string idsString = string.Empty;
		for (int i = 0; i < activeTests.Count; i++)
		{
			if (activeTests[i].id == DISABLED_TEST_ID)
				continue;

			if (i > 0)
			{
				idsString += ",";
			}
			idsString += activeTests[i].id;
			saveTestInPrefs(activeTests[i]);
		}
		PrefsKeysBackend.setAbtestIDS(idsString);
	}
	
	public static void readActiveAbtestList()
	{
		readAbtestsFromPrefs();
	}

	public static string pickVariant(List<ABVariant> variants) 
	{
		float sum = 0;
		if(variants.Count < 1)
			return string.Empty;
		
		int count = variants.Count;
		for(int i = 0; i < count; i++)
			sum += variants[i].weight;

		// Draws between 0 and the weight sum, then subtracts weights until the value falls inside
		// one. Example: weights 1 and 3, draw 2.5: not below 1, leaving 1.5, which is below 3, so
		// the second name wins.
		var val = UnityEngine.Random.Range(0, sum);
		for(int i = 0; i < count; i++) 
		{
			if(val < variants[i].weight)
				return variants[i].name;
			val -= variants[i].weight;
		}
		return string.Empty;
	}
	
	public static void parseABTestAfterLogin(bool server_active, string server_id, string server_variant, int server_dimension)
	{
		// Only an active server test matching the locally held id and dimension can change the
		// stored variant.
		if (server_active)
		{
			if(!isActive)
				return;

			if(id != server_id)
				return;
			
			if( server_dimension != activeDimension)
				return;
			
			if (server_variant != variant)
			{
				variant = server_variant;
				saveTestsInPrefs();
			}
		}
	}

	/// <summary>
	/// Replaces every local test with the active server tests, saves them, and then merges the
	/// response kept from the last call to applyMultipleABTests, if one was kept. A null list leaves
	/// everything as it is.
	/// </summary>
	public static void parseMultipleABTestsAfterLogin(List<ABTest> serverTests)
	{
		if (serverTests == null) return;
		Debug.Log("parse multi ab cnt 1 :"+activeTests.Count);
		for (int i=activeTests.Count-1;i>=0;i--)
		{
			desactivateTestInPrefs(activeTests[i]);
			activeTests.RemoveAt(i);
		}
		Debug.Log("parse multi ab cnt 2 :"+activeTests.Count);
		for (int i=0;i<serverTests.Count;i++)
		{
			if (serverTests[i].isActive)
			{
				activeTests.Add(serverTests[i]);
			}
		}
		saveTestsInPrefs();
		Debug.Log("parse multi ab cnt 3 :"+activeTests.Count);
		Debug.Log("parse multi ab cnt 4 :"+lastServerResponse.Count);
		// The replay reruns the full reconcile and resets lastServerResponse to a copy of itself.
		if (lastServerResponse.Count > 0)
			applyMultipleABTests(lastServerResponse);
	}
}

public class ABVariant
{
	public string name;
	public float weight;
	
	public ABVariant (string n, float w)
	{
		name = n;
		weight = w;
	}
}
