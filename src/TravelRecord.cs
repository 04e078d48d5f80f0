/*
 * Debug tool that measures how far and how fast the object moves: R starts or restarts recording,
 * T stops it, P logs the totals.
 */
using UnityEngine;

public class TravelRecord : MonoBehaviour {
	
	bool record_= false;
	Vector3 startpos_;
	Vector3 lastpos_;
	float distance_;
	float velocityMax_;
	float velocity_;
	float duration_;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Uses GetKey, so holding R resets the totals on every frame it stays down.
		if( Input.GetKey(KeyCode.R))
		{
			
			velocity_=0;
			velocityMax_=0;
			duration_=0;
			distance_=0;
			
			startpos_=lastpos_=this.transform.position;
			record_=true;
		}
		
		if( Input.GetKey(KeyCode.T))
		{
			record_=false;
		}
		
		if( record_)
		{
			
			// Distance is summed from frame-to-frame displacement; moving 0.5 units in a 0.02 s
			// frame gives a velocity of 25 units per second.
			Vector3 speed=this.transform.position-lastpos_;
			
			float deltadist=speed.magnitude;
			distance_+=deltadist;
			
			velocity_=deltadist/Time.deltaTime;			
			velocityMax_=Mathf.Max(velocityMax_,velocity_);
			
			lastpos_=this.transform.position;
			
			duration_+=Time.deltaTime;
		}
		
		if( Input.GetKey(KeyCode.P))
		{
			Debug.Log(string.Format("distance_ {0}, velocity_ {1}, velocityMax_ {2}, duration_ {3}",distance_,velocity_,velocityMax_,duration_));
		}
		
	}
}
