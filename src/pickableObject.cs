using UnityEngine;

/// <summary>
/// A cone (or item) to pick up. A car driving into it takes it: the car learns what it was worth
/// and the session records the take (CollectConeAction), which counts it for the mode. An effect
/// placed on the cone (shatterEffect) goes off on the taker.
/// </summary>
public class pickableObject : MonoBehaviour
{
	/// <summary>Seconds of time bonus this cone gives.</summary>
	public float value = 2f;
	/// <summary>Item name for GameData when this is an item rather than a cone.</summary>
	public string itemName = string.Empty;

	internal ShatterScreen shatterEffect;
	/// <summary>Where the last taken cone was on the screen, for the score popup.</summary>
	internal static Vector3? lastScreenSpace;

	bool isVisible = true;

	public bool visible
	{
		get { return isVisible; }
		set
		{
			isVisible = value;
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length; i++)
				renderers[i].enabled = value;
			Collider[] colliders = GetComponentsInChildren<Collider>(true);
			for (int i = 0; i < colliders.Length; i++)
				colliders[i].enabled = value;
		}
	}

	public bool IsItem
	{
		get { return !string.IsNullOrEmpty(itemName); }
	}

	void OnTriggerEnter (Collider other)
	{
		GameSession session = GameSession.instance;
		if (!isVisible || session == null || session.IsReplay || session.isGameOver || session.nextCone != gameObject)
			return;

		NetworkRigidbody car = utiles.GetComponetInParent<NetworkRigidbody>(other.transform);
		// Each car is checked by its own client; offline the AI cars are local too.
		if (car == null || !car.IsMine)
			return;

		car.coneValue = value;
		car.itemCollected = itemName;
		car.lastConeTransform = transform;
		Camera cam = Camera.main;
		lastScreenSpace = cam != null ? cam.WorldToScreenPoint(transform.position) : (Vector3?)null;

		if (NetworkLobby.IsMultiplayer() && InitializeMultiplayerTimeTrialMode.instance != null)
			InitializeMultiplayerTimeTrialMode.instance.ConeTaken(car);
		else
			session.CollectCone(car.sessionId);
	}
}
