using UnityEngine;

/// <summary>
/// The garage's cars: plays a car's show animation and takes away the delivery man who brings a
/// new car. Made on first use.
/// </summary>
public class InstantiateCars : MonoBehaviour
{
	private static InstantiateCars instance;

	public string deliveryManName = "DeliveryMan";

	public static InstantiateCars Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(InstantiateCars)) as InstantiateCars;
				if (instance == null)
					instance = new GameObject("InstantiateCars").AddComponent<InstantiateCars>();
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void PlayCarAnim(GameObject car)
	{
		if (car == null)
			return;
		Animation anim = car.GetComponentInChildren<Animation>();
		if (anim != null)
			anim.Play();
	}

	/// <summary>
	/// Destroys the delivery man found under car (case ignored in the name).
	/// </summary>
	public void RemoveDeliveryMan(GameObject car)
	{
		if (car == null)
			return;
		foreach (Transform t in car.GetComponentsInChildren<Transform>(true))
		{
			if (t != car.transform && t.name.ToLower() == deliveryManName.ToLower())
				Destroy(t.gameObject);
		}
	}
}
