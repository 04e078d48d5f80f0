using UnityEngine;

public class ForwardOnCollision : MonoBehaviour {

	public GameObject[] to;
	// Use this for initialization
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
	}

	void OnCollisionEnter(Collision col)
	{

		// Each receiver gets this object as the argument to its OnGameObjectCollision handler.
		foreach (GameObject receiver in to) {
			receiver.SendMessage ("OnGameObjectCollision", gameObject);
		}
	
	}
}
