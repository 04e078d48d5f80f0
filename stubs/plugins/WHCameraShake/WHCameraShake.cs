// Stands in for the WH camera-shake components: WHCameraShake (a configured shake held by ObjShake) and
// WHCameraRandomShaker, whose doRandomShake (called by tst0) shakes its object's local position by a random
// offset each frame for a short time and then puts it back.
using System.Collections;
using UnityEngine;

public class WHCameraShake : MonoBehaviour
{
	public float duration = 0.5f;
	public float magnitude = 0.2f;
}

public class WHCameraRandomShaker : MonoBehaviour
{
	public float duration = 0.5f;
	public float magnitude = 0.2f;

	bool shaking;

	public void doRandomShake()
	{
		if (!shaking) StartCoroutine(ShakeRoutine());
	}

	IEnumerator ShakeRoutine()
	{
		shaking = true;
		Vector3 rest = transform.localPosition;
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			transform.localPosition = rest + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * magnitude * (1f - t / duration);
			yield return null;
		}
		transform.localPosition = rest;
		shaking = false;
	}
}
