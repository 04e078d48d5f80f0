using UnityEngine;

/// <summary>
/// Empty behaviour; adding it to an object changes nothing at runtime.
/// </summary>
public class Supplysupport : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
