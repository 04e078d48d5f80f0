/*
 * Sets OnGrass on the SkidChange of the root object of whatever collider enters this trigger, and
 * clears it when that collider leaves.
 */
using UnityEngine;

public  class  GrassTrigger  : MonoBehaviour
{
	void OnTriggerEnter(Collider collider)
	{
		SkidChange sChange = collider.transform.root.GetComponent<SkidChange>();
		if (sChange != null)
		    sChange.OnGrass = true;
	}

	void OnTriggerExit(Collider collider)
	{
		SkidChange sChange = collider.transform.root.GetComponent<SkidChange>();
		if (sChange != null) 
			sChange.OnGrass = false;
	}
}
