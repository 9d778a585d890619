/*
 * Applies the difficulty thresholds when the DIFFICULTY001 test is active, using its variant.
 */
using UnityEngine;

public class CustomABTestController : MonoBehaviour
{
	public static void ApplyActiveCustomTests()
	{
		ABTest abTest;
		if(ABTestSettings.listContainsActiveABTestWithID(ABTestSettings.activeTests, "DIFFICULTY001", out abTest))
		{
			DifficultyTestProcessor.processDifficultyTest(abTest.variant);
		}
	}
}
