using UnityEngine;

/// <summary>
/// Fire trails of a car: on "FireToggle" (a drift through a cone at speed) every wheel leaves
/// flames (ObjectFlameCreator, added to each CarWheel) for fireTime seconds.
/// </summary>
public class FlameCreator : MonoBehaviour
{
	public float fireTime = 3f;

	ObjectFlameCreator[] flames = new ObjectFlameCreator[0];
	float remaining;

	void Start ()
	{
		CarWheel[] wheels = GetComponentsInChildren<CarWheel>(true);
		flames = new ObjectFlameCreator[wheels.Length];
		for (int i = 0; i < wheels.Length; i++)
		{
			ObjectFlameCreator flame = wheels[i].GetComponent<ObjectFlameCreator>();
			if (flame == null)
				flame = wheels[i].gameObject.AddComponent<ObjectFlameCreator>();
			flame.carWheel = wheels[i];
			flames[i] = flame;
		}
	}

	void FireToggle ()
	{
		remaining = fireTime;
		setFire(true);
	}

	void Update ()
	{
		if (remaining <= 0)
			return;
		remaining -= Time.deltaTime;
		if (remaining <= 0)
			setFire(false);
	}

	void setFire (bool on)
	{
		for (int i = 0; i < flames.Length; i++)
		{
			if (flames[i] != null)
				flames[i].onFire = on;
		}
	}
}
