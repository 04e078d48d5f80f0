using UnityEngine;

/// <summary>
/// A car's own dune values: they replace the dune trigger's drag and power range for this car.
/// </summary>
public class DuneClimb : MonoBehaviour
{
	public float DunesDrag = 100f;
	public float dunesPowerRange = 100f;
}
