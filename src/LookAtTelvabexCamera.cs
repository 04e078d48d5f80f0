/*
 * Turns this object to face a camera each frame, finding the camera by name at Start when none is
 * assigned. It stops updating while its renderer is off screen.
 */
using UnityEngine;

public class LookAtTelvabexCamera : MonoBehaviour
{
	public Transform targetCamera;

	public string telvabexCameraName = "MainCamera";
	// Use this for initialization
	void Start()
	{
		if (targetCamera == null)
		{
			var go = GameObject.Find(telvabexCameraName);
			if (go)
			{
				targetCamera = go.transform;
			}
		}
	}


	void Update()
	{
		if (targetCamera)
		{
			transform.LookAt(targetCamera);
		}

	}

	void OnBecameVisible()
	{
		enabled = true;

	}

	void OnBecameInvisible()
	{
		enabled = false;
	}
}
