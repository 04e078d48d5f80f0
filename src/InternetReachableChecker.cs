using System.Collections;
using UnityEngine;

/// <summary>
/// Checks every checkInterval seconds whether the game's server answers, and keeps the answer in
/// IsReachable. The remote config can switch it off ("EnableInternetReachableChecker" false), which
/// destroys it for the session.
/// </summary>
public class InternetReachableChecker : MonoBehaviour
{
	public static InternetReachableChecker instance;

	public static bool IsReachable = true;

	public float checkInterval = 30f;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start()
	{
		while (true)
		{
			WWW www = RequestManager.Get(ConfigFile.InformationServer);
			yield return www;
			// An HTTP status (e.g. "404 Not Found") still means the server answered.
			bool reachable = string.IsNullOrEmpty(www.error) || char.IsDigit(www.error[0]);
			if (reachable != IsReachable)
				Debug.Log("InternetReachableChecker : server reachable = " + reachable);
			IsReachable = reachable;
			yield return new WaitForSeconds(checkInterval);
		}
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
