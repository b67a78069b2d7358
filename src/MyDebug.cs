using UnityEngine;

// The game's log: messages only in debug builds, errors always.
public static class MyDebug
{
	public static bool enabled = BuildSettings.isDebug;

	public static void Log(string message)
	{
		if (enabled)
			Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
