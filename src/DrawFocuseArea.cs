using UnityEngine;

/// <summary>
/// The highlight drawn around the selected car in the garage: EnableFocus shows it (an unlocked
/// car), DisableFocus hides it (a locked one). It shows area, or else its own renderers.
/// </summary>
public class DrawFocuseArea : MonoBehaviour
{
	public GameObject area;

	private bool focused = true;

	public bool IsFocused
	{
		get { return focused; }
	}

	public void EnableFocus()
	{
		set(true);
	}

	public void DisableFocus()
	{
		set(false);
	}

	void set(bool state)
	{
		focused = state;
		if (area != null)
		{
			area.SetActive(state);
			return;
		}
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.enabled = state;
	}
}
