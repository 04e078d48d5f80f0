/*
 * Base for effects that an Exploder notifies through onExplosionStarted when an explosion begins.
 */
using UnityEngine;

public abstract class ExploderComponent : MonoBehaviour {
	
	void Start () {
	
	}
	
	public abstract void onExplosionStarted(Exploder exploder);
}
