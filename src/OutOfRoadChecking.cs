/*
 * Each physics step, counts the car's wheels touching a material whose name doesn't start with
 * "Default"; when two or more do, OnCarOutTheRoad is sent once to each active listed object.
 */
using UnityEngine;

public class OutOfRoadChecking : MonoBehaviour {

	public bool isOutOfRoad;
	public string[] hits;
	public GameObject[] forwardOnOutTo;
	
	private CarControl carControl;
	// Use this for initialization
	void Start () {
		carControl = this.gameObject.GetComponent<CarControl>();
	
	}
	
	void FixedUpdate () {
		if (!carControl.enabled)
		{
		    isOutOfRoad = false;
			return;
		}
		hits = carControl.wheelsHitMaterial;
		int matCount = 0;
		if (hits != null)
		{
		  // Reads exactly four entries, one per wheel.
		  for (int i = 0 ; i < 4; i++)
		  {	
	         if (hits[i] != null && !hits[i].StartsWith("Default"))
			   matCount++;
		  }
		}
		
		if (matCount > 1)
		{
			// Listeners hear only on the change into out-of-road, not on every step while off it.
			if (!isOutOfRoad)
			{
				// Notify
			foreach (GameObject obj in forwardOnOutTo)
			{
			  if (obj != null && obj.active)
				obj.SendMessage("OnCarOutTheRoad");
			}
				isOutOfRoad = true;
			}
			
		}
		else
		{
			isOutOfRoad = false;
		}
	}
}
