using UnityEngine;

/// <summary>
/// Creates its prefab under itself on Awake (the racer's flag is made this way: PrepareRacer
/// takes the first child).
/// </summary>
public class CreateOnAwake : MonoBehaviour
{
	public GameObject prefab;

	void Awake ()
	{
		if (prefab == null)
			return;
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
	}
}
