using UnityEngine;

/// <summary>
/// The drift club window: shows one tab page at a time. createEvent is the page where the owner
/// creates or upgrades the club event.
/// </summary>
public class DriftClubUIHandler : MonoBehaviour
{
	public static DriftClubUIHandler instance;

	public GameObject[] tabs;
	public DriftClubEventCreator createEvent;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Activates the given page and hides the other tabs.
	/// </summary>
	public void EnableTab(GameObject tab)
	{
		if (tabs != null)
		{
			foreach (GameObject t in tabs)
			{
				if (t != null)
				{
					t.SetActive(t == tab);
				}
			}
		}
		if (tab != null)
		{
			tab.SetActive(true);
		}
	}
}
