/*
 * Turns this transform's local yaw toward plus or minus maxAngle while the car drifts, but only
 * while camera index 4 is current; with any other camera it zeroes its local rotation. The
 * direction comes from the target's DetectDonut angle, with a dead zone from -1 to 1 that eases
 * back to zero.
 */
using UnityEngine;

public class DriftCam : MonoBehaviour {

	public CameraControl camCtrl;

	DetectDonut detectDonut;
	public Vector3 angleAxis;

	public float currentVelocity = 0f;
	public float smoothTime = 0.3f;
	public float maxSpeed = 1f;
	public float maxSpeedIdle = 1f;
	public float maxAngle = 20f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if (camCtrl == null) return;

		angleAxis = transform.localEulerAngles;
		if (camCtrl.m_currCamera != 4)
		{
			angleAxis.x = 0;
			angleAxis.y = 0;
			angleAxis.z = 0;
			transform.localEulerAngles = angleAxis;
			return;
		}

		if (camCtrl.Target == null) return;
		// Found once and reused on later frames.
		if (detectDonut == null) detectDonut = camCtrl.Target.GetComponent<DetectDonut>();

		angleAxis.x = 0;
		angleAxis.z = 0;
		if (detectDonut.angle > 1.0f)
		{
			angleAxis.y = Mathf.SmoothDampAngle( angleAxis.y, maxAngle, ref currentVelocity,
				smoothTime, maxSpeed,Time.smoothDeltaTime);
		}
		else if (detectDonut.angle < -1.0f)
		{
			// 360 - maxAngle is the negative tilt in Euler range; SmoothDampAngle takes the short
			// way round, so maxAngle 20 aims at 340.
			angleAxis.y = Mathf.SmoothDampAngle( angleAxis.y, 360 - maxAngle, ref currentVelocity,
				smoothTime, maxSpeed,Time.smoothDeltaTime);
		}
		else
		{
			angleAxis.y = Mathf.SmoothDampAngle( angleAxis.y, 0 , ref currentVelocity,
				smoothTime, maxSpeed,Time.smoothDeltaTime);
		}
		transform.localEulerAngles = angleAxis;

	}
}
