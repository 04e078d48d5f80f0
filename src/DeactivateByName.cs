/*
 * Each time it is enabled, finds the active object named searchName and deactivates it. An empty
 * name does nothing.
 */
using UnityEngine;

public class DeactivateByName : MonoBehaviour {
	public string searchName = string.Empty;

	// Use this for initialization
	void OnEnable () {
		if (string.IsNullOrEmpty (searchName) == false) {
			var obj = GameObject.Find(searchName);
			if (obj) {
				obj.SetActive (false);
			}				
		}
	}
	
}
