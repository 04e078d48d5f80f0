using UnityEngine;

/// <summary>
/// A collider that is only there to catch taps on a car (no physics role: the dune triggers
/// ignore it). A tap sends message to target (this object when none is set).
/// </summary>
public class CaptureInput : MonoBehaviour
{
	public GameObject target;
	public string message = "OnClick";

	void OnMouseDown ()
	{
		(target != null ? target : gameObject).SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
