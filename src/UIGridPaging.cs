using UnityEngine;

/// <summary>
/// Page indicator of a grid: on "BuildPages" it counts the grid's pages and shows the selected
/// page's title (PageInfo) and number.
/// </summary>
public class UIGridPaging : MonoBehaviour
{
	public UIGridSelected grid;
	public UILabel titleLabel;
	public UILabel pageLabel;

	void BuildPages()
	{
		int count = grid != null ? grid.transform.childCount : 0;
		int index = 0;
		GameObject selected = grid != null ? grid.Selected : null;
		for (int i = 0; i < count; i++)
		{
			if (grid.transform.GetChild(i).gameObject == selected)
			{
				index = i;
			}
		}
		if (pageLabel != null)
		{
			pageLabel.text = count > 0 ? (index + 1) + "/" + count : string.Empty;
		}
		if (titleLabel != null)
		{
			PageInfo info = selected != null ? selected.GetComponent<PageInfo>() : null;
			titleLabel.text = info != null ? info.Title : string.Empty;
		}
	}
}
