using UnityEngine;

public class LoadTrack : MonoBehaviour
{
	public string TrackName = "Telvabex";

	/// <summary>
	/// Stores pathName under "PathToLoad" before loading the TrackName scene; loadLevel loads any
	/// named scene without storing anything.
	/// </summary>
	public void loadTrackWithPath(string pathName)
	{
		Debug.Log("pathname: " + pathName);
		PlayerPrefsWrapper.SetString("PathToLoad", pathName);
		Application.LoadLevel(TrackName);
	}
	
	public void loadLevel(string levelName)
	{
		Application.LoadLevel(levelName);
	}
}
