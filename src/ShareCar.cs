using UnityEngine;

/// <summary>
/// The "share to get this car" button of the garage: shown for a locked car that can be won by
/// sharing (VideoCarsButton.ShareCars); a click opens the free cars screen.
/// </summary>
public class ShareCar : MonoBehaviour
{
	private static ShareCar instance;

	public GameObject button;

	private CarInformations car;

	public static ShareCar Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ShareCar)) as ShareCar;
				if (instance == null)
					instance = new GameObject("ShareCar").AddComponent<ShareCar>();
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
		bool show = car != null && car.isLocked && VideoCarsButton.ShareCars != null && VideoCarsButton.ShareCars.Exists(x => x != null && x.carID == car.carID);
		if (button != null)
			button.SetActive(show);
	}

	void OnClick()
	{
		if (car == null)
			return;
		if (CameraRotate.instance != null)
			CameraRotate.instance.DisableGUI();
		GuiManager.SetGui("VideoCars", string.Empty);
	}
}
