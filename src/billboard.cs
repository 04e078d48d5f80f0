/*
 * Each frame, points the object's forward from the main camera towards itself, using the cone
 * camera instead while timeScale is zero; with no MainCamera found, the script disables itself.
 */
using UnityEngine;

public class billboard : MonoBehaviour {
	private Vector3 forward;
	private GameObject mainCamera;
	private GameObject mainConeCamera;
	// Use this for initialization
	void Start () {
		mainCamera = GameObject.Find("MainCamera");
		mainConeCamera = GameObject.Find("MainConeCamera");
	}
	
	// Update is called once per frame
	void Update () {
		if (mainCamera != null)
		{
			forward = transform.position - mainCamera.transform.position;
			if (mainConeCamera != null && Time.timeScale == 0.0f)
				forward = transform.position - mainConeCamera.transform.position;
			forward.Normalize();
			transform.forward = forward;	
		}		
		else
			enabled = false;
	}
}
