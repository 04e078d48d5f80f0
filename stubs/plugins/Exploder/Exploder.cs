// Stands in for the Exploder component of the explosion effects (the prefab CarExploder spawns on a crash).
// When the effect starts it tells every ExploderComponent on its object and children (e.g. LightComponent)
// that the explosion began, giving them its radius and duration. No mesh is broken apart here.
using UnityEngine;

public class Exploder : MonoBehaviour
{
	public float radius = 5f;
	public float explodeDuration = 1f;

	void Start()
	{
		foreach (ExploderComponent part in GetComponentsInChildren<ExploderComponent>())
			part.onExplosionStarted(this);
	}
}
