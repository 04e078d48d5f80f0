using UnityEngine;

/// <summary>
/// The splash scene's internet reachability checker, kept for the session. The remote config can switch it off
/// ("EnableInternetReachableChecker" false), which destroys it for the session.
/// </summary>
public class InternetReachableChecker : MonoBehaviour
{
	public static InternetReachableChecker instance;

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
}
