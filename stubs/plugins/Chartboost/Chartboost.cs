// Stands in for the Chartboost SDK (namespace ChartboostSDK) as AdManager calls it: interstitials are cached
// and shown by CBLocation. No ad is ever available, so caching fails and nothing is displayed.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation("Default");
		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;

		public static void cacheInterstitial(CBLocation location)
		{
			UnityEngine.Debug.Log("Chartboost: no interstitial to cache at " + location);
		}

		public static bool hasInterstitial(CBLocation location) { return false; }

		public static void showInterstitial(CBLocation location)
		{
			UnityEngine.Debug.Log("Chartboost: no interstitial to show at " + location);
		}
	}
}
