using UnityEngine;

public class CamLookAtTarget : MonoBehaviour {

	public Transform target;
	public float distance = 10f;
	public float height = 5f;
	

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void LateUpdate  () {
		if( !target ) {
			return;
		}

		transform.rotation = target.rotation;
		// The offset uses world axes (equal x and z distance plus height) and ignores the target's
		// rotation.
		transform.position = new Vector3( target.position.x + distance,
					    			      target.position.y + height,
							  		 	  target.position.z + distance);
		
	}

}
