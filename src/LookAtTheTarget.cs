/*
 * Aims this transform at a point that chases the target, measuring real elapsed time so the time
 * scale has no effect.
 */
using UnityEngine;

public class LookAtTheTarget: MonoBehaviour {
	
	public Transform target;    //drag transform in inspector
	public float  moveSpeed = 1.0f;
	private Vector3 currentTargetPos;
	
	private float deltaTime;
	private float lastRealtime;
	
	void OnAwake(){
		lastRealtime = Time.realtimeSinceStartup;
	}
	
	void Start() {
		if (target == null) {
			// With no target, the point starts one unit ahead, so the view does not turn.
			currentTargetPos = transform.position + transform.forward;
		} else {
			currentTargetPos = target.transform.position;
		}
		
		lastRealtime = Time.realtimeSinceStartup;
	}
	
	float getRealDeltaTime() {
		float time = Time.realtimeSinceStartup - lastRealtime;
		lastRealtime = Time.realtimeSinceStartup;
		return time;
	}
	
	void Update () { 
		float deltaTime = getRealDeltaTime();
		
		// A gap over half a second is skipped, so the point does not jump after a pause.
		if (deltaTime > 0.5f) return;
		
		if (target == null) {
			return;
		}
		
		Vector3 newTargetPos = target.transform.position;
		Vector3 diffTargetPos = newTargetPos - currentTargetPos;
		// The point moves deltaTime × moveSpeed of its remaining gap; at 0.1 s and speed 1 it
		// closes 10%.
		currentTargetPos += diffTargetPos * deltaTime * moveSpeed;
		transform.LookAt(currentTargetPos);
	}
}
