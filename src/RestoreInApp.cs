/*
 * Starts hidden; a click asks the shared ToggleUnlockButton to restore in-app purchases, logging
 * an error if it is absent.
 */
using UnityEngine;

public class RestoreInApp : MonoBehaviour {

	void Start () {
		gameObject.SetActive(false);
	}
	
	void OnClick () {
		if(ToggleUnlockButton.Instance){
			ToggleUnlockButton.Instance.RestoreInApps();
		}else{
			Debug.LogError("RestoreINApp : Toggle unlock button link missing");
		}
	}
}
