/*
 * Each frame sets the scene's motion-blur amount from the racing system's car speed; Start
 * disables the component when either object is missing.
 */
using UnityEngine;

public class CarMotionBlur : MonoBehaviour {

	private RacingSystem system;
	private MotionBlur blur;


	// Use this for initialization
	void  Start (){
		system = (RacingSystem)FindObjectOfType(typeof(RacingSystem));
		if(system==null)
		{
			Debug.Log ("Car system is null");
			enabled = false;
		}
		
		blur = (MotionBlur)FindObjectOfType(typeof(MotionBlur));
		if(blur==null)
		{
			Debug.Log ("Blur is null");
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void  Update (){
		float speed = system.carSpeed ;
		// Linear: speed 0 gives 0.5, speed 180 gives 0.7.
		float d = speed / 180.0f * 0.2f + 0.5f;
		if(blur)
			blur.blurAmount = d;
		
	}
	

}
