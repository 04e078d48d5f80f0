using UnityEngine;

/// <summary>
/// What taking a cone or an item does: the cone is hidden, an effect waiting on it goes off on the
/// taker unless it already went (synced), and the mode counts the take (time trial or
/// multiplayer).
/// </summary>
public static class ItemsDesc
{
	public static void captureObject (pickableObject obj, GameObject car, bool synced)
	{
		if (obj == null || car == null)
			return;

		NetworkRigidbody rigid = car.GetComponent<NetworkRigidbody>();
		obj.visible = false;

		if (!synced && obj.shatterEffect != null && !obj.shatterEffect.destroyed)
			obj.shatterEffect.OnCarHit(car, rigid);

		if (rigid == null)
			return;

		if (NetworkLobby.IsMultiplayer())
		{
			if (InitializeMultiplayerTimeTrialMode.instance != null)
				InitializeMultiplayerTimeTrialMode.instance.coneCollected(rigid);
		}
		else if (InitializeTimeTrialMode.instance != null)
		{
			if (obj.IsItem)
				InitializeTimeTrialMode.instance.itemCollected(rigid);
			else
				InitializeTimeTrialMode.instance.coneCollected(rigid);
		}
	}
}
