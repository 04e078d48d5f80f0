/*
 * Times three wheel poses while the car moves faster than 1 unit per second. Front: wheelFl and
 * wheelFr off the ground, with wheelRl and wheelRr on it. Rear: the reverse. Side: only one pair
 * grounded, Fl with Rl or Fr with Rr. On the first frame in no pose, it reports each positive
 * current time to GameData; on every such frame, it adds the current times into the matching
 * totals.
 */
using UnityEngine;

public class WheelieTime : MonoBehaviour {
	
	public float currentFrontWheelieTime = 0.0f;
	public float totalFrontWheelieTime = 0.0f;
	public float currentRearWheelieTime = 0.0f;
	public float totalRearWheelieTime = 0.0f;
	public float currentSideWheelieTime = 0.0f;
	public float totalSideWheelieTime = 0.0f;
	public float rigidVelocity = 0;
	public float timeOffset = 0.5f;
	float tempElapsed = 0.0f;
	CarControl carControl;
	RelayGUIInput rlInput;
	GameSession session;
	// Use this for initialization
	void Start ()
	{
		carControl = GetComponent<CarControl>();
		if (rlInput == null)
		{
			rlInput = FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;
		}
		session=GameSession.instance;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (session.isGameOver)
		{
			return;
		}
		
		if (carControl == null)
		{
			return;
		}
		this.rigidVelocity = this.rigidbody.velocity.magnitude;		
		if(rigidVelocity > 1f && carControl.wheelFlOnGround == false && carControl.wheelFrOnGround == false && 
			carControl.wheelRlOnGround == true && carControl.wheelRrOnGround == true)
		{
			// All three poses share tempElapsed. Moving straight from one pose to another carries
			// the same count into the new pose's field, while the old field keeps its value until
			// no pose holds.
			tempElapsed += Time.deltaTime;
			if(tempElapsed > 0)
				currentFrontWheelieTime = tempElapsed;
		}
		else if(rigidVelocity > 1f && carControl.wheelFlOnGround == true && carControl.wheelFrOnGround == true && 
			carControl.wheelRlOnGround == false && carControl.wheelRrOnGround == false)
		{
			tempElapsed += Time.deltaTime;
			if(tempElapsed > 0)
				currentRearWheelieTime = tempElapsed;
		}
		else if(rigidVelocity > 1f && ((carControl.wheelFlOnGround == true && carControl.wheelFrOnGround == false 
			&& carControl.wheelRlOnGround == true && carControl.wheelRrOnGround == false) ||
				(carControl.wheelFlOnGround == false && carControl.wheelFrOnGround == true 
			&& carControl.wheelRlOnGround == false && carControl.wheelRrOnGround == true)))
		{
			tempElapsed += Time.deltaTime;
			if(tempElapsed > 0)
				currentSideWheelieTime = tempElapsed;
		}
		else
		{
			// This block runs once per run, since tempElapsed then drops to -timeOffset. The next
			// run counts only after 0.5 s, so a 1.5 s front wheelie reports and adds 1.0.
			if (tempElapsed > -timeOffset)
			{
				Debug.Log("One time call");
				if(currentRearWheelieTime > 0)
				{
					Debug.Log("currentRearWheelieTime: " + currentRearWheelieTime);
					GameData.Wheelie_Rear( currentRearWheelieTime );		
				}
				if(currentFrontWheelieTime > 0)
				{
					Debug.Log("currentFrontWheelieTime: " + currentFrontWheelieTime);
					GameData.Wheelie_Front( currentFrontWheelieTime );	
				}
				if(currentSideWheelieTime > 0)
				{
					Debug.Log("currentSideWheelieTime: " + currentSideWheelieTime);
					GameData.Wheelie_Side( currentSideWheelieTime );	
				}
				tempElapsed = -timeOffset;
			}
			
			if(currentFrontWheelieTime > 0)
			{
				totalFrontWheelieTime += currentFrontWheelieTime;
				currentFrontWheelieTime = 0;
			}
			
			if(currentRearWheelieTime > 0)
			{
				totalRearWheelieTime += currentRearWheelieTime;
				currentRearWheelieTime = 0;
			}
			
			if(currentSideWheelieTime > 0)
			{
				totalSideWheelieTime += currentSideWheelieTime;
				currentSideWheelieTime = 0;
			}
		}
	}
	
	/// <summary>
	/// Adds any time still being counted to the totals before summing all three.
	/// </summary>
	public float getFinalScore()
	{
		if(currentFrontWheelieTime > 0)
		{
			totalFrontWheelieTime += currentFrontWheelieTime;
		}

		if(currentRearWheelieTime > 0)
		{
			totalRearWheelieTime += currentRearWheelieTime;
		}
		if(currentSideWheelieTime > 0)
		{
			totalSideWheelieTime += currentSideWheelieTime;
		}
		
		return totalFrontWheelieTime + totalRearWheelieTime + totalSideWheelieTime;
	}
}
