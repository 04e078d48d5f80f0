/*
 * Brings the scene's Eagle to sit on this object once it has stood still long enough, and sends it
 * away when it moves again. Checks run once per second after a ten-second warm-up, and the landing
 * callback parents the eagle here.
 */
using UnityEngine;

public class EagleCall : MonoBehaviour {

	public float MoveThreshold =0.1f;
	public float StayTime =5.0f;
	private Vector3 lastPos = Vector3.zero;
	private float elapsed =2f;
	private float underThresholdTime;
	private Eagle eagle;
	private float moveAmount;
	bool eagleIsComming;
	private float startTime;
	private bool firstSit;

	void Start () {
		eagle = FindObjectOfType(typeof(Eagle)) as Eagle;
		if(eagle==null){
			// no flight attendant falcon :(
			this.enabled = false;
		}
		startTime = Time.timeSinceLevelLoad;
	}
	
	void Update () {
		elapsed +=Time.deltaTime;
		// elapsed starts at 2, so the first frame passes this gate; each pass adds 1 to
		// underThresholdTime, so StayTime counts seconds.
		if(elapsed<1)return;else elapsed=0;
		
		if(Time.timeSinceLevelLoad-startTime<10)return;
		
		Vector3 d = transform.position - lastPos;
		
		lastPos = transform.position;
		// Small moves add up across checks until they exceed MoveThreshold.
		moveAmount += d.magnitude;
		if(moveAmount > MoveThreshold){
			// move again
			if(eagleIsComming){
				eagle.TakeOff();
				eagleIsComming = false;
				eagle.OnLand-=onEagleLand;
				eagle.transform.parent=null;
			}
			
			moveAmount = 0;
			underThresholdTime =0;
			return;
		}else{
			underThresholdTime+=1;
		}
		
		if(underThresholdTime >= StayTime){
			if(!eagleIsComming){
				eagleIsComming = true;
				
				Vector3 p = utiles.findChildByName<Transform>(transform,"Falconsit",false).position;
				eagle.collider.enabled = false;
				eagle.OnLand+=onEagleLand;
				eagle.ComeTo(p);
				
				
			}
		}
		
		
			
	}
	
	void onEagleLand(){
		eagle.transform.parent = transform;
		
		if(!firstSit){
			GameObject.Find("MAIN").SendMessage("EagleSits",SendMessageOptions.DontRequireReceiver);
			firstSit=true;
		}
	}

}
