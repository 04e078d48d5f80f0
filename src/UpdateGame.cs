/*
 * Kept across scene loads; a click opens the store page URL taken from ConfigFile.
 */
using UnityEngine;

public class UpdateGame : MonoBehaviour {
	
	void Start () {

		DontDestroyOnLoad (gameObject);

	}
	
	void OnClick()
	{
		Application.OpenURL(ConfigFile.GooglePlayUrl);
	}
}
