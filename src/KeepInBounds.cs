using UnityEngine;

/// <summary>
/// A point kept clear of obstacles: AvoidObst puts Instance at a wanted position, or, when
/// something stands between the target and it, just in front of the obstacle (the portal exit
/// uses it to place its spawn point).
/// </summary>
public class KeepInBounds : MonoBehaviour
{
	static KeepInBounds instance;

	public static KeepInBounds Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("KeepInBounds").AddComponent<KeepInBounds>();
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
	}

	public static void AvoidObst (Vector3 wanted, Vector3 target)
	{
		Vector3 dir = wanted - target;
		float dist = dir.magnitude;
		Vector3 pos = wanted;
		RaycastHit hit;
		if (dist > 0.01f && Physics.Raycast(target, dir / dist, out hit, dist))
			pos = hit.point - dir / dist * 0.5f;
		Instance.transform.position = pos;
	}
}
