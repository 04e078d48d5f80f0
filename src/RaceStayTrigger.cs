/*
 * A trigger volume. For each entering collider it finds the parent CarControl, attaches a copy of
 * Effect to that car, and tells the linked RaceManager StayEnter when that car is the first car.
 * OnTriggerStay only sets hasEnteredStay and resolves the car.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceStayTrigger : MonoBehaviour {
	
	[HideInInspector]
	public RaceManager rm;
	public bool hasEnteredStay = false;
	
	public Transform dunesGravityDir;
	public float DunesDrag = 100f;
	public float dunesPowerDot = 0f;
	public float dunesPowerDist = 0f;
	public float dunesGravityPower = 10f;
	public float dunesPowerRange = 200f;
	public GameObject Effect;
	/// <summary>
	/// Caches the lookup result per collider. A null result is cached too, so colliders without a
	/// CarControl are not searched again.
	/// </summary>
	private Dictionary<Collider, CarControl> cachedParents = new Dictionary<Collider, CarControl>();
	
	void Start() {
    // With no direction object assigned, the trigger's own transform is used.
    if(dunesGravityDir == null)
      dunesGravityDir = transform;
	}
	
	public void OnTriggerEnter(Collider collision) {
		CarControl control;
		if (cachedParents.TryGetValue(collision, out control)) {
		}
		else {
			control = collision.transform.GetComponetInParent<CarControl>();
			cachedParents[collision] = control;
		}
		if (control != null && Effect != null) {
			// Every entry creates a new instance, reparented to the car and reset to its local
			// origin.
			GameObject obj = (GameObject)GameObject.Instantiate(Effect);
			obj.name = "CarSand";
			obj.transform.parent = control.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
		}
		// Only the first car of carMain advances the race; other cars just get the effect.
		if (rm != null && rm.carMain && rm.carMain.Cars[0] == control)
			rm.StayEnter();
	}
	
	public void OnTriggerStay(Collider collision) {
		hasEnteredStay = true;
		CarControl control;
		if (cachedParents.TryGetValue(collision, out control)) {
		}
		else {
			control = collision.transform.GetComponetInParent<CarControl>();
			cachedParents[collision] = control;
		}
		if (control != null) {
			DuneClimb climb = control.gameObject.GetComponent<DuneClimb>();
		}
	}
}
