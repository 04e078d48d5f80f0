using UnityEngine;

public class LocalizedImage : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Logs an error on every enable, so any active use shows up in the console.
	/// </summary>
	void OnEnable() {
		Debug.LogError ("THIS IS USED");
	}
}
