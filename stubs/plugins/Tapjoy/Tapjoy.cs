// Stands in for the Tapjoy SDK (namespace TapjoyUnity) as AdManager calls it: connecting and placements with
// their content events. There is no Tapjoy service here: Connect fails, so no placement ever has content; a
// content request ends in OnRequestFailure.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;

		public static bool IsConnected { get; private set; }
		public static string UserId { get; private set; }

		public static void Connect()
		{
			IsConnected = false;
			if (OnConnectFailure != null) OnConnectFailure();
		}

		public static void SetUserID(string userId) { UserId = userId; }
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement> OnVideoStart;
		public static event Action<TJPlacement, string> OnVideoError;
		public static event Action<TJPlacement> OnVideoComplete;

		readonly string name;
		TJPlacement(string name) { this.name = name; }

		public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

		public string GetName() { return name; }

		public bool IsContentReady() { return false; }

		public void RequestContent()
		{
			if (OnRequestFailure != null) OnRequestFailure(this, "Tapjoy not connected");
		}

		public void ShowContent()
		{
			if (OnVideoError != null) OnVideoError(this, "no content");
		}
	}
}
