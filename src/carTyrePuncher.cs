using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spikes on the road (free mode): a car driving over them loses damage health per second on each
/// wheel touching them, until a tyre bursts. Reset (a new round) brings them back up.
/// </summary>
public class carTyrePuncher : MonoBehaviour
{
	public static List<carTyrePuncher> all = new List<carTyrePuncher>();

	public float damage = 500f;
	public float radius = 2f;

	bool triggered;

	void Awake ()
	{
		all.Add(this);
	}

	void OnDestroy ()
	{
		all.Remove(this);
	}

	public void Reset ()
	{
		triggered = false;
		gameObject.SetActive(true);
	}

	void Update ()
	{
		GameSession session = GameSession.instance;
		if (session == null || session.carControl == null || !CarVisuals.tyreBurstable || session.IsReplay)
			return;
		CarControl car = session.carControl;
		puncture(car.WheelFL);
		puncture(car.WheelFR);
		puncture(car.WheelRL);
		puncture(car.WheelRR);
	}

	void puncture (CarWheel wheel)
	{
		if (wheel == null || wheel.health <= 0)
			return;
		if (Vector3.Distance(wheel.transform.position, transform.position) > radius)
			return;
		triggered = true;
		wheel.health = Mathf.Max(0f, wheel.health - damage * Time.deltaTime);
	}
}
