using UnityEngine;

/// <summary>
/// The parent of a row of Tab buttons, told "Activate" by the tab clicked: that tab shows its pressed
/// icon (icon_d) and its pages (activateObject, activateObjects); every other tab shows its plain
/// icon and hides its pages.
/// </summary>
public class Tabs : MonoBehaviour
{
	void Activate(Tab tab)
	{
		foreach (Transform t in transform)
		{
			Tab other = t.GetComponent<Tab>();
			if (other == null)
				continue;
			bool on = other == tab;
			if (other.icon != null)
				other.icon.gameObject.SetActive(!on);
			if (other.icon_d != null)
				other.icon_d.gameObject.SetActive(on);
			if (other.activateObject != null)
				other.activateObject.gameObject.SetActive(on);
			foreach (Transform page in other.activateObjects ?? new Transform[0])
			{
				if (page != null)
					page.gameObject.SetActive(on);
			}
		}
	}
}
