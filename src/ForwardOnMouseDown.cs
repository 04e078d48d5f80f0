using UnityEngine;

public class ForwardOnMouseDown : MonoBehaviour {
	
	public GameObject[] to;
	// Use this for initialization
	void Start () {
		
	}
	// Update is called once per frame
	void Update () {
	}
	
	void OnMouseDown()
	{
		
		// Each receiver gets this object as the argument to its OnGameObjectMouseDown handler.
		foreach (GameObject receiver in to) {
			receiver.SendMessage ("OnGameObjectMouseDown", gameObject);
		}
		
	}
}
