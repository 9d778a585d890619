/*
 * Serializable record of one A/B test, with the two activity flags ABTestSettings checks before
 * applying it.
 */
using UnityEngine;

[System.Serializable]
public class ABTest
{
	public bool isActive = false;
	public bool isActiveForNew;
	public string id;
	public string variant;
	public int dimension = -1;
	
	public ABTest (string t_id, string t_variant, int t_dimension, bool active, bool activeForNew)
	{
		id = t_id;
		variant = t_variant;
		dimension = t_dimension;
		isActive = active;
		isActiveForNew = activeForNew;
	}
	
	/// <summary>
	/// Placeholder returned by failed lookups; its id marks it as no real test.
	/// </summary>
	public ABTest ()
	{
		id = ABTestSettings.DISABLED_TEST_ID;
		variant = ABTestSettings.INACTIVE_VARIANT;
		dimension = -1;
		isActive = false;
		isActiveForNew = false;
	}
}
