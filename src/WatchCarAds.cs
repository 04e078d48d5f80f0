using UnityEngine;

/// <summary>
/// The "watch videos to get this car" button of the garage: shown for a locked car that can be won
/// with videos (VideoCarsButton.VideoCars); a click starts the video playlist for it.
/// </summary>
public class WatchCarAds : MonoBehaviour
{
	private static WatchCarAds instance;

	public GameObject button;

	private CarInformations car;

	public static WatchCarAds Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(WatchCarAds)) as WatchCarAds;
				if (instance == null)
					instance = new GameObject("WatchCarAds").AddComponent<WatchCarAds>();
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void OnSelectCarItem(CarInformations selected)
	{
		car = selected;
		bool show = car != null && car.isLocked && VideoCarsButton.VideoCars != null && VideoCarsButton.VideoCars.Exists(x => x != null && x.carID == car.carID);
		if (button != null)
			button.SetActive(show);
	}

	void OnClick()
	{
		if (car != null)
			AdManager.ShowAdPlaylist(car.carID);
	}
}
