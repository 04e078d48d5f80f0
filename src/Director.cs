using UnityEngine;

/// <summary>
/// The director panel of the race (photo and director mode). In snapshot mode (SnapShotMode) the
/// game is frozen for the picture; with AutoRotateCamera the camera circles the player's car at
/// rotateSpeed degrees per second, time scale or not.
/// </summary>
public class Director : MonoBehaviour
{
	public static Director instance;

	public float rotateSpeed = 20f;
	public float distance = 7f;
	public float height = 2.5f;

	internal bool AutoRotateCamera;
	bool snapShotMode;
	float angle;
	float lastTime;

	public bool SnapShotMode
	{
		get { return snapShotMode; }
		set
		{
			snapShotMode = value;
			Time.timeScale = value ? 0f : Settings.DirectorTimeScale;
		}
	}

	protected virtual void Awake ()
	{
		instance = this;
	}

	void LateUpdate ()
	{
		float now = Time.realtimeSinceStartup;
		float dt = Mathf.Clamp(now - lastTime, 0f, 0.1f);
		lastTime = now;

		GameSession session = GameSession.instance;
		if (!AutoRotateCamera || session == null || session.PlayerCar == null || session.mainCamera == null)
			return;
		angle += rotateSpeed * dt;
		Transform car = session.PlayerCar.transform;
		Transform cam = session.mainCamera.transform;
		cam.position = car.position + Quaternion.AngleAxis(angle, Vector3.up) * new Vector3(0, height, -distance);
		cam.rotation = Quaternion.LookRotation(car.position - cam.position);
	}
}
