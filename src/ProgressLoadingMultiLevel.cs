using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a multiplayer race scene behind the loading screen. levelLoaded turns true once the
/// scene is in, and NetworkLobby is told so that it lets network messages through again.
/// </summary>
public class ProgressLoadingMultiLevel : MonoBehaviour
{
	public static bool levelLoaded;
	static ProgressLoadingMultiLevel current;
	const string loadingName = "Loading";

	public static void loadLevel(string level)
	{
		DoDestroy();
		levelLoaded = false;
		current = new GameObject("ProgressLoadingMultiLevel").AddComponent<ProgressLoadingMultiLevel>();
		DontDestroyOnLoad(current.gameObject);
		current.StartCoroutine(current.load(level));
	}

	public static void DoDestroy()
	{
		if (current != null)
		{
			Destroy(current.gameObject);
			current = null;
		}
		if (Manager.Instance)
		{
			Manager.Instance.HideLoading(loadingName);
		}
	}

	IEnumerator load(string level)
	{
		if (Manager.Instance)
		{
			Manager.Instance.ShowLoading(loadingName, true, false, false);
		}
		yield return null;
		Application.LoadLevel(level);
	}

	void OnLevelWasLoaded(int level)
	{
		levelLoaded = true;
		if (NetworkLobby.Instance != null)
		{
			NetworkLobby.Instance.OnLevelLoaded();
		}
		DoDestroy();
	}
}
