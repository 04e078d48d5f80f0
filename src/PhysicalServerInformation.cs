using UnityEngine;

/// <summary>
/// One physical server icon: its name and addresses. Clicking selects it in the grid and shows
/// the join button; the chosen server stays in selected.
/// </summary>
public class PhysicalServerInformation : MonoBehaviour
{
	public static PhysicalServerInformation selected;

	public UIGridSelected grid;
	public string Namelabel;
	public string masterServerIP;
	public string facilatorIP;
	public GameObject joinButton;

	public void Init()
	{
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = Namelabel;
		}
		if (joinButton != null)
		{
			joinButton.SetActive(selected != null);
		}
	}

	void OnClick()
	{
		selected = this;
		if (grid != null)
		{
			grid.Selected = gameObject;
		}
		if (joinButton != null)
		{
			joinButton.SetActive(true);
		}
	}

	void OnDestroy()
	{
		if (selected == this)
		{
			selected = null;
		}
	}
}
