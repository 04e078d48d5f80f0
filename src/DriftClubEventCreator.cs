using UnityEngine;

/// <summary>
/// Club event page of the owner. Create starts a free event on the server; Upgrade buys the next
/// event tier in the store (premium, gold, platinum), which stays behind the purchase check.
/// </summary>
public class DriftClubEventCreator : MonoBehaviour
{
	public void Create()
	{
		if (DriftClubManager.instance != null)
		{
			DriftClubManager.instance.CreateEvent();
		}
	}

	public void Upgrade()
	{
		DriftClubManager manager = DriftClubManager.instance;
		if (manager == null || manager.joinedClub == null || manager.joinedClub.club_event == null || ToggleUnlockButton.Instance == null)
		{
			return;
		}
		switch (manager.joinedClub.club_event.type)
		{
		case DriftClubEventType.Free:
			ToggleUnlockButton.Instance.OnClubEventBuy(InAppProducts.premiumEventInApp);
			break;
		case DriftClubEventType.Premium:
			ToggleUnlockButton.Instance.OnClubEventBuy(InAppProducts.goldEventInApp);
			break;
		case DriftClubEventType.Gold:
			ToggleUnlockButton.Instance.OnClubEventBuy(InAppProducts.platinumEventInApp);
			break;
		}
	}
}
