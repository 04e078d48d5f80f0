/*
 * Queues "head_clicked" on the parent Tiger when the head is clicked, and adds a CaptureInput
 * component if there is none; the in-game task discards that event.
 */
using UnityEngine;

public class TigerHead : MonoBehaviour
{
	public Tiger tiger;

	void Start()
	{
		if (tiger == null) { 
			tiger = this.gameObject.GetComponentInParent<Tiger>();
		}

		if(this.gameObject.GetComponent<CaptureInput>() == null) {
			this.gameObject.AddComponent<CaptureInput>();
		}
	}

	void OnMouseDown()
	{
		tiger.Events.Add("head_clicked");
	}
}
