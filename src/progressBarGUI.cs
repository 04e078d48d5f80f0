using UnityEngine;

/// <summary>
/// A bar showing progress from 0 to 100: bar is scaled along x to that share of its full width.
/// colors are the bar's colours (a smoke button keeps its smoke colours here); the first one tints
/// the bar.
/// </summary>
public class progressBarGUI : MonoBehaviour
{
	public Transform bar;
	public Color[] colors = new Color[0];

	private int value = 100;
	private float fullWidth = -1;

	public int progress
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp(value, 0, 100);
			apply();
		}
	}

	void Start()
	{
		apply();
	}

	void apply()
	{
		if (bar == null)
			return;
		if (fullWidth < 0)
			fullWidth = bar.localScale.x;
		Vector3 s = bar.localScale;
		s.x = fullWidth * value / 100f;
		bar.localScale = s;
		UIWidget w = bar.GetComponent<UIWidget>();
		if (w != null && colors != null && colors.Length > 0)
			w.color = colors[0];
	}
}
