using UnityEngine;

/// <summary>
/// On the camera rig: while launch control is held the camera closes in (launchFOV), and after the
/// release it widens back to its own field of view.
/// </summary>
public class LaunchCam : MonoBehaviour
{
	public float launchFOV = 50f;
	public float speed = 3f;

	Camera cam;
	float normalFOV;

	void Start ()
	{
		cam = GetComponentInChildren<Camera>();
		if (cam != null)
			normalFOV = cam.fieldOfView;
	}

	void Update ()
	{
		GameSession session = GameSession.instance;
		if (cam == null || session == null)
			return;
		float wanted = session.launchPressed ? launchFOV : normalFOV;
		cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, wanted, Mathf.Clamp01(speed * Time.deltaTime));
	}
}
