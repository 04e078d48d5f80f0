/*
 * Triggers a random camera shake on each left mouse press. If no shaker is assigned, it uses one
 * on this object.
 */
using UnityEngine;

public class tst0 : MonoBehaviour {
	public WHCameraRandomShaker randomShaker;

	void Start ()
	{
		if (randomShaker == null) {
			randomShaker = GetComponent<WHCameraRandomShaker>();		
		}
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Mouse0))
			randomShaker.doRandomShake();
	}
}
