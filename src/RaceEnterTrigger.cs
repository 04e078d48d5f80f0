/*
 * Calls rm.Enter when the colliding car is the first entry of rm.carMain.Cars.
 */
using UnityEngine;

public class RaceEnterTrigger : MonoBehaviour
{
	[HideInInspector]
	public RaceManager rm;

	void Start ()
	{

	}

	public void OnTriggerEnter (Collider collision)
	{
		CarControl car = utiles.GetComponetInParent<CarControl>(collision.transform);            
		
		if (rm != null && rm.carMain && rm.carMain.Cars [0] == car) {
				rm.Enter ();
		}
	}
}
