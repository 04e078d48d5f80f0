/*
 * Each time it is enabled, deactivates every assigned object in gameObjects and skips empty slots.
 * A null or empty array does nothing.
 */
using UnityEngine;

public class DeactivateGameObjects : MonoBehaviour {
	public GameObject[] gameObjects;

	// Use this for initialization
	void OnEnable () {
		if (gameObjects != null && gameObjects.Length > 0) {
			foreach(var go in gameObjects) {
				if (go) {
					go.SetActive (false);
				}				
			}
		}
	}
	
}
