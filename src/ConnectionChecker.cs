/*
 * Reports whether Application.internetReachability says any network can be reached.
 */
using UnityEngine;

public static class ConnectionChecker
{
	public static bool isConnectedToInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
