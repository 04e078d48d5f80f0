/*
 * Turns toward target at most every 0.1 seconds of real time. Using realtimeSinceStartup means
 * Time.timeScale does not affect this rate. It pauses while not visible.
 */
using UnityEngine;

public class LookAtTheTargetVisible : MonoBehaviour {
	public Transform target;
	private float deltaTime;
	private float lastRealtime;
	/// <summary>
	/// Because elapsed starts above 0.1, the first Update turns at once.
	/// </summary>
	float elapsed = 2.0f;
	// Use this for initialization
	void Start () {
	
	}

	void OnAwake()
	{
		
		lastRealtime = Time.realtimeSinceStartup;
	}

	float getRealDeltaTime()
	{
		float time = Time.realtimeSinceStartup - lastRealtime;
		lastRealtime = Time.realtimeSinceStartup;
		return time;
	}

	// Update is called once per frame
	void Update () {
		var delta = getRealDeltaTime();
		elapsed+= delta;
		if(elapsed > 0.1f )
		{
			transform.LookAt(target);
			elapsed = 0;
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
