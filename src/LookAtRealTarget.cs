/*
 * Turns toward the target each LateUpdate using unscaled real time, so it keeps turning while
 * Time.timeScale is zero.
 */
using UnityEngine;

public class LookAtRealTarget : MonoBehaviour {
	
	public Transform target;
	public float damping = 1;
	
	private float lastRealtime;
	
	void Awake(){
		lastRealtime = Time.realtimeSinceStartup;
	}
	
	float getRealDeltaTime() {
		float time = Time.realtimeSinceStartup - lastRealtime;
		// Resets the reference point, so this should be called only once per frame.
		lastRealtime = Time.realtimeSinceStartup;
		return time;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (!target) {
			return;
		}
		
		Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);
		// damping scales the slerp fraction, so at 60 fps with damping 1 it closes about a
		// sixtieth of the angle.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, getRealDeltaTime() * damping);
	}
}
