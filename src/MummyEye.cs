/*
 * Turns the object to look at a point that eases toward the "MainCamera" object, updating only
 * while the object is rendered. Outside three named menu scenes, its Animation component is
 * disabled.
 */
using UnityEngine;

public class MummyEye : MonoBehaviour {
	Transform targetCamera = null;
	public float speed = 1.0f;
	string telvabexCameraName = "MainCamera";
	// Use this for initialization
	void Start () {
		if (targetCamera == null)
		{
			GameObject newCam = GameObject.Find(telvabexCameraName);
			if (newCam)
			{
				targetCamera = newCam.transform;
				pos = targetCamera.transform.position;
			}
		}
		if (Application.loadedLevelName != "MainMenuBurjAlArab" &&
			Application.loadedLevelName != "MainmenuGarage" &&
			Application.loadedLevelName != "MainmenuAirplane")
		{
			Animation ani = GetComponent<Animation>();
			if (ani != null) ani.enabled = false;
		}
	}
	
	Vector3 pos;
	float deltaTime;
	float oldTime;
	void Update () {
		deltaTime = Time.realtimeSinceStartup - oldTime;
		oldTime = Time.realtimeSinceStartup;
		if (targetCamera)
		{
			// Each frame closes speed*deltaTime of the gap: with speed 1 and a 0.1 s frame, pos
			// moves 10% of the way toward the camera.
			pos += speed * (targetCamera.position - pos) * deltaTime;
			transform.LookAt(pos);
		}
	}
	
	void OnBecameVisible () {
		enabled = true;
		// Resetting oldTime stops the first delta from spanning the time spent invisible.
		oldTime = Time.realtimeSinceStartup;
		if (targetCamera)
		{
			pos = transform.position;
		}
	}
	void OnBecameInvisible () {
		enabled = false;
	}
}
