// Stands in for the Vungle SDK as AdManager calls it: init, pause/resume, playing an ad with options and the
// static events. There is no ad service here: after init the SDK reports no playable ad, and playing one
// finishes at once as not viewed.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	public static event Action onAdStartedEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action<bool> adPlayableEvent;
	public static event Action<string> onLogEvent;

	public static bool Paused { get; private set; }

	public static void init(string androidAppId, string iosAppId, string windowsAppId)
	{
		if (onLogEvent != null) onLogEvent("Vungle initialised; no ad available");
		if (adPlayableEvent != null) adPlayableEvent(false);
	}

	public static void onPause() { Paused = true; }
	public static void onResume() { Paused = false; }

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		if (onLogEvent != null) onLogEvent("No ad to play");
		if (onAdFinishedEvent != null) onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = false });
	}
}
