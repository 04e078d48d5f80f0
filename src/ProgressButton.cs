using UnityEngine;

/// <summary>
/// An in-race button with a count (NOS, smoke, effect, slow motion...): SetLabel shows the count,
/// MakeDisabled greys it and stops clicks, MakeEnabled undoes that, and InUse/NotInUse show the
/// inUse object while its effect runs.
/// </summary>
public class ProgressButton : MonoBehaviour
{
	public UILabel label;
	public GameObject inUseObject;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	private bool isEnabled = true;
	private bool isInUse;

	public bool IsEnabled { get { return isEnabled; } }
	public bool IsInUse { get { return isInUse; } }

	public void SetLabel(string text)
	{
		if (label == null)
			label = GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = text;
	}

	public void MakeEnabled()
	{
		isEnabled = true;
		apply();
	}

	public void MakeDisabled()
	{
		isEnabled = false;
		apply();
	}

	public void InUse()
	{
		isInUse = true;
		if (inUseObject != null)
			inUseObject.SetActive(true);
	}

	public void NotInUse()
	{
		isInUse = false;
		if (inUseObject != null)
			inUseObject.SetActive(false);
	}

	void apply()
	{
		if (collider != null)
			collider.enabled = isEnabled;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
		{
			if (w == label)
				continue;
			Color c = isEnabled ? Color.white : disabledColor;
			c.a = w.color.a;
			w.color = c;
		}
	}
}
