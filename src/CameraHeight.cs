using UnityEngine;

/// <summary>
/// Holds an Inspector value only; nothing in this class reads it.
/// </summary>
public class CameraHeight : MonoBehaviour {
	
	public float height = 0f;
	// Use this for initialization
	void Start () {
	}
}
