using UnityEngine;

/// <summary>
/// A laser (or any pointer) of the scenery that keeps turning toward its target, the player's car
/// or the current cone; with no target it turns back to its starting direction.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
	public Transform target;
	public float turnSpeed = 5f;

	Quaternion startRotation;

	void Start () {
		startRotation = transform.rotation;
	}

	void Update () {
		Quaternion wanted = startRotation;
		if (target != null && target.position != transform.position)
		{
			wanted = Quaternion.LookRotation(target.position - transform.position);
		}
		transform.rotation = Quaternion.Slerp(transform.rotation, wanted, Mathf.Clamp01(turnSpeed * Time.deltaTime));
	}
}
