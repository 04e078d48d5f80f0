/*
 * Makes a car react to hitting another car body: it picks a speed band from its own velocity,
 * pushes the other car with an impulse and spawns a timed explosion effect at the contact point.
 * Only one effect exists at a time, and while it is alive further collisions are ignored.
 */
using UnityEngine;

public class CarExploder : MonoBehaviour {
	
	[System.Serializable]
	public class CarExploderRange {
		public float speed;
		public GameObject explosionEffect;
		public float force;
		public float destroyAfter;
	}
	
	/// <summary>
	/// Expected in ascending speed order, because getRange returns the first band whose limit
	/// exceeds the current speed.
	/// </summary>
	public CarExploderRange[] ranges;
	
	int carBodyLayer;
	GameObject effect_instance;
	
	void Awake () {
		carBodyLayer = LayerMask.NameToLayer("carbody");
	}
	
	public void spawnEffect(CarExploderRange range, Vector3 pos) {
		// Kept in a field so OnCollisionEnter can skip new hits until Destroy removes it and
		// Unity's null check on the field returns true again.
		effect_instance = (GameObject) Instantiate(range.explosionEffect, pos, Quaternion.identity);
		Destroy(effect_instance, range.destroyAfter);
	}
	
	/// <summary>
	/// With limits 5, 15 and 30, a speed of 10 returns the second band and a speed of 40 falls
	/// through to the last band.
	/// </summary>
	CarExploderRange getRange() {
		if (ranges == null || ranges.Length == 0) {
			return null;
		}
		
		float speed = rigidbody.velocity.magnitude;
		
		for (int i = 0; i < ranges.Length; i++) {
			CarExploderRange range = ranges[i];
			
			if (speed < range.speed) {
				return range;
			}
		}
		
		return ranges[ranges.Length-1];
	}
	
	void OnCollisionEnter(Collision col) {
        if (effect_instance != null)
        {
            return;
        }
		
		CarExploderRange range = getRange();
		
		if (range == null) {
			return;
		}
		
		// Uses the root object, so a hit on any child collider counts as a hit on the whole car.
		GameObject col_body_go = col.gameObject.transform.root.gameObject;
		
		if (col_body_go.layer != carBodyLayer) {
			return;
		}
		
		if (col.contacts.Length > 0) {
			// Pushes the other car along the negated contact normal, scaled by the band's force,
			// as a single impulse.
			col_body_go.rigidbody.AddForce(col.contacts[0].normal * -range.force, ForceMode.Impulse);
			
			spawnEffect(range, col.contacts[0].point);
		}
	}
	
}
