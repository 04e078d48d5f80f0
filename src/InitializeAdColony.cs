using UnityEngine;

/// <summary>
/// Holds the AdColony rewarded-video zone the game shows its ads from. On its object in the first
/// scene it sets ZoneId from the inspector's zoneId; AdManager asks AdColony about that zone.
/// </summary>
public class InitializeAdColony : MonoBehaviour
{
	public string zoneId = "adcolony-v4vc";

	public static string ZoneId = "adcolony-v4vc";

	void Awake ()
	{
		if (!string.IsNullOrEmpty(zoneId))
			ZoneId = zoneId;
	}
}
