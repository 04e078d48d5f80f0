/*
 * Deactivates every listed object and its children at start unless running on the iOS player.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnableForIOSOnly : MonoBehaviour
{
	public List<GameObject> list;

	void Start ()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			foreach (GameObject go in list)
			{
				go.SetActiveRecursively(false);
			}
		}
	}
}
