/*
 * Logs an error and destroys its own GameObject, with its children, as soon as Start runs.
 */
using UnityEngine;

public class RacerBodySelection : MonoBehaviour {
	public Material[] body_textures;
	public GameObject bodyMesh;
	string current_body_texture;
	// Use this for initialization
	void Start () {
		
		Debug.LogError("IsThis Used----------------");
		Destroy(gameObject);
	}
}
