using UnityEngine;

/// <summary>
/// Analytics: logs the game's events.
/// </summary>
public static class AppEngineUtility
{
	public static void logEvent(string text)
	{
		Debug.Log("Event : " + text);
	}
}
