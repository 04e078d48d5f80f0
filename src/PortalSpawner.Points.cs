using UnityEngine;

// The point-finding half of PortalSpawner.
public partial class PortalSpawner {

	/// <summary>
	/// Where a portal can stand, looking from origin along direction up to maxDistance. An
	/// obstacle (layerMask or layerWall) stops the look two units before it; when walls are allowed
	/// (allowWall) a wall hit is itself the place, wallDirection pointing into the wall. Otherwise
	/// the point is dropped onto the ground (layerGround) below, whose normal is returned. With no
	/// ground under it the point stays in the air, facing up.
	/// </summary>
	Vector3 GetValidPointFrom (Vector3 origin, Vector3 direction, float maxDistance, bool allowWall, out Vector3 normal, out Vector3 wallDirection)
	{
		normal = Vector3.up;
		wallDirection = Vector3.zero;
		Vector3 dir = direction.sqrMagnitude > 0 ? direction.normalized : Vector3.forward;
		Vector3 point = origin + dir * maxDistance;

		RaycastHit hit;
		if (Physics.Raycast(origin, dir, out hit, maxDistance) && inMask(hit, layerMask | layerWall))
		{
			if (allowWall && inMask(hit, layerWall))
			{
				normal = hit.normal;
				wallDirection = -hit.normal;
				return hit.point + hit.normal * 0.6f;
			}
			point = hit.point - dir * Mathf.Min(2f, Vector3.Distance(origin, hit.point));
		}

		if (Physics.Raycast(point + Vector3.up * 50f, Vector3.down, out hit, 100f) && inMask(hit, layerGround))
		{
			normal = hit.normal;
			return hit.point;
		}
		return point;
	}

	static bool inMask (RaycastHit hit, int mask)
	{
		return hit.collider != null && (mask & (1 << hit.collider.gameObject.layer)) != 0;
	}
}
