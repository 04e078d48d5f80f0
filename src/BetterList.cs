using UnityEngine;

/// <summary>
/// A list that shows rowsCount rows of a longer data list. The rows are its children (the first one,
/// or itemPrefab, is copied until there are rowsCount), placed cellSize apart downwards and scaled by
/// uiScale. DoFilling(count) sets the data length; the page is then told "UpdateItems" with the
/// one-based index of the first data entry shown (target, or the parents when target is unset) and
/// fills each row from it. Scroll moves the window.
/// </summary>
public class BetterList : MonoBehaviour
{
	public GameObject itemPrefab;
	public GameObject target;
	public int rowsCount = 5;
	public Vector2 cellSize = new Vector2(0, 80);
	public Vector2 uiScale = Vector2.one;

	/// <summary>
	/// One-based index of the data entry in the first row.
	/// </summary>
	public int index = 1;

	private int count;

	public int Count
	{
		get { return count; }
	}

	public void DoFilling(int dataCount)
	{
		count = Mathf.Max(0, dataCount);
		makeRows();
		index = clamp(index);
		notify();
	}

	/// <summary>
	/// Moves the shown window by rows (positive: further down the data).
	/// </summary>
	public void Scroll(int rows)
	{
		int i = clamp(index + rows);
		if (i == index)
			return;
		index = i;
		notify();
	}

	void OnScroll(float delta)
	{
		Scroll(delta > 0 ? -1 : 1);
	}

	int clamp(int i)
	{
		return Mathf.Clamp(i, 1, Mathf.Max(1, count - rowsCount + 1));
	}

	void makeRows()
	{
		GameObject template = itemPrefab;
		if (template == null && transform.childCount > 0)
			template = transform.GetChild(0).gameObject;
		if (template == null)
			return;
		while (transform.childCount < rowsCount)
		{
			GameObject row = (GameObject)Instantiate(template);
			row.name = template.name;
			row.transform.parent = transform;
			row.transform.localScale = template.transform.localScale;
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform row = transform.GetChild(i);
			row.localPosition = new Vector3(i * cellSize.x * uiScale.x, -i * cellSize.y * uiScale.y, row.localPosition.z);
			row.gameObject.SetActive(i < rowsCount);
		}
	}

	void notify()
	{
		if (target != null)
			target.SendMessage("UpdateItems", index, SendMessageOptions.DontRequireReceiver);
		else
			SendMessageUpwards("UpdateItems", index, SendMessageOptions.DontRequireReceiver);
	}
}
