/*
 * Moves the car's centre-of-mass marker to resist tipping over. Each frame it converts pitch and
 * roll to -180..180. When either angle passes rollThreshold, it moves the marker sideways and down
 * from its start position and caps angular velocity at 1; otherwise it restores the marker and a
 * cap of 10. Either way it then calls CarControl.FixCenterOfMass. OnCarRespawned resets the marker
 * and starts a 30-frame countdown that holds angular drag at 1000, then restores the drag saved in
 * Awake.
 */
using UnityEngine;

public class CarAntiRollBar2 : MonoBehaviour {
	public bool apply = false;
	public Transform centerOffMass;
	private Vector3 orginalCenterPos;
	public float maxRoll;
	public float rollThreshold;
	public float sideRange;
	public float downRange;
	CarControl control;
	
	public float currentAngleX;
	public float currentAngleZ;
	
	public float currentAngularVel;
	
	Vector3 temp1;
	Vector3 temp2;
	
	int respawned = 0;
	
	private float angularDrag;

	// Use this for initialization
	void Awake () {
		angularDrag = rigidbody.angularDrag;
	}
	
	void Start () {
		orginalCenterPos = centerOffMass.localPosition;
		control = gameObject.GetComponent<CarControl>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// The counter is set to 30 on respawn: this frame raises the drag, later frames count
		// down, and at 1 the drag saved in Awake comes back.
		if(respawned == 30)
		{
			rigidbody.angularDrag = 1000f;
			respawned--;
		}
		else if(respawned > 1)
		{
			respawned--;
		}
		else if(respawned == 1)
		{
			rigidbody.angularDrag = angularDrag;
			respawned--;
		}
		
		temp1 = this.transform.localEulerAngles;
		
		currentAngularVel = rigidbody.angularVelocity.magnitude;
		
		// Euler angles arrive as 0..360, so 350 becomes -10 and Abs gives the size of the tilt.
		if(temp1.x > 180)temp1.x -= 360;
		if(temp1.z > 180) temp1.z -=360;
		
		currentAngleX = temp1.x;
		currentAngleZ = temp1.z;
		
		bool shouldOffset = false;
		
		if(Mathf.Abs(currentAngleZ) < rollThreshold){
			//nothing
		}else{
			temp2 = orginalCenterPos;
			float remainAngle = maxRoll - rollThreshold;
			// With maxRoll 40, threshold 10 and z 25, this gives (30-25+10)/30 = 0.5, so half of
			// sideRange and downRange is applied. At z 10 it gives 1, for no offset, and at z 40
			// it gives 0, for the full offset.
			float percent = (remainAngle - temp1.z + (rollThreshold * Mathf.Sign(temp1.z)))/(remainAngle);
			
			float newSideRange = sideRange - (sideRange * percent);
			float newDownRange = downRange - (downRange * percent);
			
			temp2.x += newSideRange;
			temp2.y -= Mathf.Abs(newDownRange);
			
			shouldOffset = true;
		}
		
		if(Mathf.Abs(currentAngleX) < rollThreshold){
			//nothing
		}else{
			// This restarts from orginalCenterPos, so when both axes pass the threshold the pitch
			// offset replaces the roll offset.
			temp2 = orginalCenterPos;
			float remainAngle = maxRoll - rollThreshold;
			float percent = (remainAngle - temp1.x + (rollThreshold * Mathf.Sign(temp1.x)))/(remainAngle);
			
			float newSideRange = sideRange - (sideRange * percent);
			float newDownRange = downRange - (downRange * percent);
			
			temp2.z -= newSideRange;
			temp2.y -= Mathf.Abs(newDownRange);
			
			shouldOffset = true;
		}
		
		if(shouldOffset)
		{
			centerOffMass.localPosition = temp2;
			control.FixCenterOfMass();
			rigidbody.maxAngularVelocity = 1;
		}
		else
		{
			centerOffMass.localPosition = orginalCenterPos;
			control.FixCenterOfMass();
			rigidbody.maxAngularVelocity = 10;
		}
	}
	
	
	void OnCarRespawned(){
		Debug.Log("CarAntiRollBar2 : ResetCar");
		centerOffMass.localPosition = orginalCenterPos;
		if(control)
			control.FixCenterOfMass();
		respawned = 30;
	}
}
