using UnityEngine;

/// <summary>
/// Sits on a button panel whose buttons are locked while one of them works (their colliders off);
/// clearClick from the working button opens the panel's buttons again.
/// </summary>
public class UIClickParentLocker : MonoBehaviour
{
	public static void clearClick(MonoBehaviour sender)
	{
		for (Transform t = sender.transform; t != null; t = t.parent)
		{
			UIClickParentLocker locker = t.GetComponent<UIClickParentLocker>();
			if (locker != null)
			{
				foreach (Collider c in locker.GetComponentsInChildren<Collider>(true))
				{
					c.enabled = true;
				}
				return;
			}
		}
	}
}
