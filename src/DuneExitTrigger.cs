using UnityEngine;

public class DuneExitTrigger : MonoBehaviour
{
	[HideInInspector]
	public DuneManager dm;

	public void OnTriggerEnter (Collider collision)
	{
		// Only the first car of the dune's carMain, Cars[0], counts; other cars passing through
		// are ignored.
		CarControl car = utiles.GetComponetInParent<CarControl>(collision.transform);

		if (dm != null && dm.carMain && dm.carMain.Cars [0] == car) {
				dm.Exit ();
		}
	}
}
