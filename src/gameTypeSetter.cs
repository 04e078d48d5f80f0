/*
 * Start writes an error-level log and disables this component. OnSelectItem only writes the same
 * log entry.
 */
using UnityEngine;

public class gameTypeSetter : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Debug.LogError("=============================prepare to delete. should i keep this ");
        enabled = false;
	}


    void OnSelectItem(GameObject level)
    {
        Debug.LogError("=============================prepare to delete. should i keep this ");
    }
}
