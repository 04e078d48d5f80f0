/*
 * Every frame, after other updates, it forces the object to face straight down, including in the
 * editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlwaysLookDown : MonoBehaviour {
	
	void  LateUpdate (){
		transform.rotation = Quaternion.LookRotation( Vector3.down );;
	}
	
}
