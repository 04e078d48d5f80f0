using UnityEngine;

/// <summary>
/// The look-at camera: it stays positionZ behind and positionY above its source (pos, usually the
/// player's car) on the far side from its target (the cone, the portal, the ball), and smoothly
/// turns to look at the target. CamSmoothLookAtFromPosOverride changes the three settings per car.
/// </summary>
public class CamSmoothLookAtFromPos : MonoBehaviour
{
	public Transform pos;
	public Transform target;
	public float damping = 6f;
	public float positionZ = -8.5f;
	public float positionY = 2f;

	public void SetTarget (Transform newTarget) {
		target = newTarget;
	}

	void LateUpdate () {
		if (pos == null)
		{
			return;
		}

		Vector3 dir = target != null ? target.position - pos.position : pos.forward;
		dir.y = 0;
		if (dir.sqrMagnitude < 0.0001f)
		{
			dir = pos.forward;
		}
		dir.Normalize();

		// positionZ is negative: behind the source, seen from the target.
		Vector3 wantedPos = pos.position + dir * positionZ + Vector3.up * positionY;
		float k = Mathf.Clamp01(damping * Time.deltaTime);
		transform.position = Vector3.Lerp(transform.position, wantedPos, k);

		Vector3 lookAt = target != null ? target.position : pos.position;
		if (lookAt != transform.position)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(lookAt - transform.position), k);
		}
	}
}
