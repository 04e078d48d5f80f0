/*
 * Registers this GameObject with EZReplayManager for recording, passing true as the extra flag.
 */
using UnityEngine;

public class Object2RecordnSave : MonoBehaviour {

	void Start () {
		EZReplayManager.mark4Recording(gameObject,true);
	}
	

	void Update () {
		
	}
}
