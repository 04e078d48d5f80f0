/*
 * Reacts to an item select message only by writing an error-level log entry.
 */
using UnityEngine;

public class telvabex_showSelected : MonoBehaviour {

    public UILabel selectedLabel;

   

	// Use this for initialization
	void Start () {
	
	}
	
	void OnSelectItem(GameObject obj) {
        Debug.LogError("THIS IS USED");

    }
	
}
