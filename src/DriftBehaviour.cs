using UnityEngine;

/// <summary>
/// The "DriftBehaviour" setting: easier drifts. While the handbrake is pulled or the car slides,
/// the rear loses sideways grip (rearGrip) and the car is helped round with a yaw push in the
/// steering direction; grip comes back when the slide ends.
/// </summary>
public class DriftBehaviour : MonoBehaviour
{
	public float rearGrip = 0.5f;
	public float yawAssist = 1.5f;

	CarControl control;

	void Start ()
	{
		control = GetComponent<CarControl>();
	}

	void FixedUpdate ()
	{
		if (control == null || rigidbody == null || !control.grounded)
			return;
		bool drifting = control.handbrakeInput > 0 || Vector3.Angle(transform.forward, rigidbody.velocity) > 15f;
		setGrip(control.WheelRL, drifting ? rearGrip : 1f);
		setGrip(control.WheelRR, drifting ? rearGrip : 1f);
		if (drifting && rigidbody.velocity.magnitude > 3f)
			rigidbody.AddTorque(transform.up * control.steerInput * yawAssist, ForceMode.Acceleration);
	}

	static void setGrip (CarWheel wheel, float stiffness)
	{
		WheelCollider wc = wheel != null ? wheel.getWheelCollider() : null;
		if (wc == null)
			return;
		WheelFrictionCurve side = wc.sidewaysFriction;
		side.stiffness = stiffness;
		wc.sidewaysFriction = side;
	}
}
