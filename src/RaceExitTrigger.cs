/*
 * Calls rm.Exit when the colliding car is rm.carMain.Cars's first entry.
 */
using UnityEngine;

public class RaceExitTrigger : MonoBehaviour
{
	[HideInInspector]
	public RaceManager rm;

	public void OnTriggerEnter (Collider collision)
	{
		CarControl car = utiles.GetComponetInParent<CarControl>(collision.transform);
		
		if (rm != null && rm.carMain && rm.carMain.Cars [0] == car) {
				rm.Exit ();
		}
	}
}
