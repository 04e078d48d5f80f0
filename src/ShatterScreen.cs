using UnityEngine;

/// <summary>
/// An effect placed on the cone (TNT and the like). When a car takes the cone it goes off: the
/// car is thrown up and back by force, the effect's children show for lifeTime seconds, and
/// then it is gone (destroyed).
/// </summary>
public class ShatterScreen : MonoBehaviour
{
	public float force = 6f;
	public float lifeTime = 2f;

	internal bool destroyed;

	public void OnCarHit (GameObject car, NetworkRigidbody rigid)
	{
		if (destroyed)
			return;
		destroyed = true;

		if (car != null && car.rigidbody != null)
		{
			Vector3 dir = (car.transform.position - transform.position).normalized + Vector3.up;
			car.rigidbody.AddForce(dir.normalized * force, ForceMode.VelocityChange);
		}
		foreach (Transform child in transform)
			child.gameObject.SetActive(true);
		Destroy(gameObject, lifeTime);
	}
}
