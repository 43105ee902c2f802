/*
 * Logs "[tag] msg" through Unity's Debug; error() logs at error level.
 */
using UnityEngine;

public static class LOG {
	public static void dev(string msg, string tag = "DEV") {
		Debug.Log("[" + tag + "] " + msg);
	}

	public static void error(string msg, string tag = "ERROR") {
		Debug.LogError("[" + tag + "] " + msg);
	}
}
