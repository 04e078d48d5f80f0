/*
 * Flies a bird along a three-point Bezier path and drives its Animator's "Fly" and "Glide" flags.
 * TakeOff (when something carrying a CarControl enters the trigger) or ComeTo builds a new curve,
 * resets the progress value flyT and restarts the flapGlide coroutine. Update then moves the bird
 * along the curve each frame until flyT reaches 1, calls OnLand if set, and drops the curve.
 * flapGlide runs alongside it and switches gliding on while the bird is losing height.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Eagle : MonoBehaviour {
	public enum State {Idle,TakeOff,Flap,Glide,Landing,Eat};
	State				currentState = State.Idle;
	public	State		InitState	 = State.Idle;
	float				stateTime = 0;
	public Transform[]	LandPoints;
	public Transform[]	FlyingPoints;
	Animator			anim;
	BezierCurve			waySpline;
	public Action 		OnLand;
	/// <summary>
	/// Progress along waySpline, where 0 is the start point and 1 is the end point.
	/// </summary>
	float				flyT;
	float				flyDT;
	float				currentSpeed;
	public float 				speed = 1f;
	bool 				idle = true;
	bool 				glide;
	Vector3				oldPos;

	// Use this for initialization
	void Start () {
		currentState = InitState;
		 anim = gameObject.GetComponentInChildren<Animator>();
	}

	void Update() {

		if ( waySpline != null && waySpline.GetNumPoints() != 0) {
			
			// Clamping to 1 before sampling places the bird exactly on the end point on the last
			// frame.
			if ( flyT > 1f){
				flyT = 1f;
				if ( OnLand != null)
				{
					StopCoroutine("flapGlide");
					OnLand ();
				}
			}
			
			Vector3 posOnWay;
			waySpline.GetInterpolatedPoint( flyT, out posOnWay );
			// The direction is taken before the move and flattened, so the bird only turns around
			// the vertical axis.
			Vector3 dir = posOnWay - transform.position;
			dir.y = 0;
			
			transform.position = posOnWay;
			
			// Tiny steps are skipped so a near-zero vector is never normalised into a random
			// facing.
			if ( dir.magnitude > 0.01f){
				dir.Normalize();
				transform.forward = dir;
			}
				
			// Speed ramps up by `speed` per second and is capped at `speed`, so it reaches full
			// speed after one second.
			currentSpeed += Time.deltaTime * speed;
			currentSpeed = Mathf.Min( speed, currentSpeed);		
			// Example: with PathLength 60 and currentSpeed 1, flyT grows by deltaTime/60, so the
			// flight takes about 60 seconds at full speed.
			float animW = waySpline.PathLength / currentSpeed;
			// With PathLength 60, Tcoef is 0.2, so "Fly" turns off once flyT passes 0.8, ahead of
			// touchdown.
			float Tcoef = 12f/waySpline.PathLength;

			if ( flyT > ( 1f - Tcoef) && !idle)
			{
				anim.SetBool("Fly", false);
				idle = true;
			}
			
			// The curve is cleared only after the final position is applied, which stops movement
			// from the next frame.
			if ( flyT == 1f )
				waySpline = null;
		
			flyT += Time.deltaTime / animW;
		} 
	}
	
	public void TakeOff(){
		anim.SetBool("Fly", true);
		waySpline = new BezierCurve();
		waySpline.AddPoint(transform.position);
		Vector3 a, b;
		
		a=FlyingPoints[UnityEngine.Random.Range(0,FlyingPoints.Length)].position;
		b=LandPoints[UnityEngine.Random.Range(0,LandPoints.Length)].position;

		waySpline.AddPoint(a);
		waySpline.AddPoint(b);
		flyT = 0f;
		idle=false;
		currentSpeed = 0f;
		// The trigger is off for 4 seconds, so the car that started the flight cannot restart it
		// at once.
		this.collider.enabled=false;
		this.Invoke ("enableCollider",4f);
		StopCoroutine("flapGlide");
		StartCoroutine("flapGlide");
	}

	void enableCollider(){
		this.collider.enabled=true;
		}
	/// <summary>
	/// Every 2 seconds the height is compared with the last sample. While descending, Glide is held
	/// on for 3 more seconds and then turned off. Otherwise Glide is cleared.
	/// </summary>
	IEnumerator flapGlide(){
		while (true) {
			yield return new WaitForSeconds(2f);
			if( oldPos.y > transform.position.y  ){
					if(!glide){
						glide = true;
						anim.SetBool("Glide", glide);
					}
				yield return new WaitForSeconds(3);
				glide = false;
				anim.SetBool("Glide", glide);
			} else {
				if ( glide){
					glide = false;
					anim.SetBool("Glide", glide);
				}
			}
			oldPos = transform.position;


		}
	}

	public void ComeTo(Vector3 pos){
		anim.SetBool("Fly", true);
		waySpline = new BezierCurve();
		waySpline.AddPoint(transform.position);
		
		// The control point sits 35 units above the midpoint, which makes the path arc upward.
		Vector3 a = (transform.position + pos)*0.5f + Vector3.up*35;
		
		waySpline.AddPoint(a);
		waySpline.AddPoint(pos);
		flyT = 0f;
		idle=false;
		glide = true;
		currentSpeed = 0f;

		anim.SetBool("Glide",true);
		StopCoroutine("flapGlide");
		StartCoroutine("flapGlide");
	}
	
	public void land(Vector3 pos){
		
	}

	public	void OnTriggerEnter(Collider collision){
		CarControl car = utiles.GetComponetInParent<CarControl>(collision.transform);
		if ( car != null){
				TakeOff();
		}
	}

	void OnDrawGizmos(){
		if ( waySpline == null)
			return;
		if ( waySpline.GetNumPoints() == 0)
			return;
		
		// The curve is drawn as 500 straight segments sampled at steps of 1/500.
		float K = 500;
		float intrval = 1f / K;
		float tcur = 0f;
		Vector3 p0, p1;
		
		for ( int j = 0; j < waySpline.GetNumPoints(); j++){
			Gizmos.DrawSphere(waySpline.GetPoint(j), 0.5f );	
		}
		for(int i = 0; i < K; i++){
			waySpline.GetInterpolatedPoint(tcur,out p0);
			waySpline.GetInterpolatedPoint(tcur + intrval, out p1);
			tcur +=	intrval;
			Gizmos.DrawLine(p0, p1);
		}
	}
}
