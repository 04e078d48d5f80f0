using UnityEngine;


/// <summary>
/// Data-only component exposing requiredXP to the inspector.
/// </summary>
public class UnlockingRules : MonoBehaviour {

	public int requiredXP;
	// Use this for initialization
	void Start () {		
		
	}
}
