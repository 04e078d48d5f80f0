using UnityEngine;

/// <summary>
/// The scene's number plate models, one per area (each prefab named after its area). LinkToCar
/// puts the area's plate on each plate mount of a car (children named "...plate...") and writes
/// the code and number on its "label(code)" and "label(number)" labels.
/// </summary>
public class NumbersPlatesPrefabs : MonoBehaviour
{
	internal static NumbersPlatesPrefabs instance;

	public GameObject[] platePrefabs;
	public string defaultArea = "Abu Dhabi";

	void Awake ()
	{
		instance = this;
	}

	void OnDestroy ()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// The player's plate area defaults to their country once it is known.
	/// </summary>
	public static void SetDefaultPlate ()
	{
		if (!string.IsNullOrEmpty(PlayerPrefsWrapper.GetString("PlateArea", string.Empty)))
			return;
		string country = EncryptedPlayerPrefs.GetString("Country", string.Empty);
		if (!string.IsNullOrEmpty(country))
			PlayerPrefsWrapper.SetString("PlateArea", country);
	}

	GameObject prefabFor (string area)
	{
		if (platePrefabs == null || platePrefabs.Length == 0)
			return null;
		GameObject found = System.Array.Find(platePrefabs, x => x != null && (x.name == area || x.name == defaultArea));
		return found ?? platePrefabs[0];
	}

	public void LinkToCar (GameObject car, string area, string code, string number)
	{
		if (car == null)
			return;
		GameObject prefab = prefabFor(string.IsNullOrEmpty(area) ? defaultArea : area);
		if (prefab == null)
			return;

		foreach (Transform mount in car.GetComponentsInChildren<Transform>(true))
		{
			if (!mount.name.ToLower().Contains("plate") || mount.GetComponentInParent<NumbersPlate>() != null)
				continue;

			// A plate linked before is replaced.
			foreach (NumbersPlate old in mount.GetComponentsInChildren<NumbersPlate>(true))
				Destroy(old.gameObject);

			GameObject plate = Instantiate(prefab) as GameObject;
			plate.AddComponent<NumbersPlate>();
			plate.transform.parent = mount;
			plate.transform.localPosition = Vector3.zero;
			plate.transform.localRotation = Quaternion.identity;
			setLabel(plate, "label(code)", code);
			setLabel(plate, "label(number)", number);
		}
	}

	static void setLabel (GameObject plate, string name, string text)
	{
		UILabel label = utiles.findChildByName<UILabel>(plate, name, false);
		if (label != null)
			label.text = text ?? string.Empty;
	}

	/// <summary>Marks a plate made by LinkToCar, so it is not taken for a mount itself.</summary>
	class NumbersPlate : MonoBehaviour { }
}
