// Stands in for the Supersonic (ironSource) SDK as AdManager calls it: Supersonic.Agent and the static
// SupersonicEvents. There is no ad service here: rewarded video fails to initialise and is never available;
// showing it only closes the (empty) ad.
using System;

public class SupersonicError
{
	public readonly int Code;
	public readonly string Description;
	public SupersonicError(int code, string description) { Code = code; Description = description; }
	public override string ToString() { return Code + " : " + Description; }
}

public class SupersonicPlacement
{
	public readonly string PlacementName, RewardName;
	public readonly int RewardAmount;
	public SupersonicPlacement(string placementName, string rewardName, int rewardAmount)
	{
		PlacementName = placementName; RewardName = rewardName; RewardAmount = rewardAmount;
	}
}

public static class SupersonicEvents
{
	public static event Action onRewardedVideoInitSuccessEvent;
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onVideoAvailabilityChangedEvent;
	public static event Action onVideoStartEvent;
	public static event Action onVideoEndEvent;

	internal static void InitFailed(SupersonicError error)
	{
		if (onRewardedVideoInitFailEvent != null) onRewardedVideoInitFailEvent(error);
		if (onVideoAvailabilityChangedEvent != null) onVideoAvailabilityChangedEvent(false);
	}

	internal static void Closed()
	{
		if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
	}
}

public class Supersonic
{
	public static readonly Supersonic Agent = new Supersonic();

	public bool Paused { get; private set; }

	public void start() { }

	public void initRewardedVideo(string appKey, string userId)
	{
		SupersonicEvents.InitFailed(new SupersonicError(508, "No ads to show"));
	}

	/// <summary>No video is available: like the SDK, only the closed event comes back.</summary>
	public void showRewardedVideo()
	{
		SupersonicEvents.Closed();
	}

	public void onPause() { Paused = true; }
	public void onResume() { Paused = false; }
}
