/*
 * Scales the spawned object uniformly from adjustedDifference, mapping the range 0.05 to 0.2 onto
 * sizes 4 to 16.
 */
using UnityEngine;


class TestBallSpawnScalar : MonoBehaviour, IVisPrefabSpawnedTarget
{
	
	public void OnSpawned( float current, float previous, float difference, float adjustedDifference)
	{
			
		float s = VisHelper.ConvertBetweenRanges(adjustedDifference, 1f/20f,1f/5f, 4,16.0f, false );
		gameObject.transform.localScale = new Vector3( s,s,s );
	}
	
}
