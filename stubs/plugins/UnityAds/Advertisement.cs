// Stands in for Unity Ads (UnityEngine.Advertisements) as AdManager calls it. There is no ad network here:
// the service initialises but no zone ever has an ad ready, and Show answers ShowResult.Failed.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public string gamerSid;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool allowPrecache;
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get { return false; } }

		public static void Initialize(string appId)
		{
			isInitialized = true;
		}

		public static bool isReady(string zoneId) { return false; }

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("Unity Ads: no ad ready for zone " + zoneId);
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Failed);
		}
	}
}
