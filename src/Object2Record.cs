/*
 * Registers this GameObject with EZReplayManager for recording when the scene starts.
 */
using UnityEngine;

public class Object2Record : MonoBehaviour{

	void Start () {
		EZReplayManager.mark4Recording(gameObject);
	}
	

	void Update () {
		
	}
}
