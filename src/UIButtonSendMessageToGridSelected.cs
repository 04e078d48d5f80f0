using UnityEngine;

/// <summary>
/// A button acting on the grid's selected item: a click sends functionName to it. It also passes
/// a selection (OnSelectItem with the item) on to targets, so the panels showing the selected item
/// can be refreshed.
/// </summary>
public class UIButtonSendMessageToGridSelected : MonoBehaviour
{
	public UIGridSelected grid;
	public string functionName = "OnClick";
	public GameObject[] targets = new GameObject[0];

	void OnClick()
	{
		if (grid == null || grid.Selected == null || string.IsNullOrEmpty(functionName))
			return;
		grid.Selected.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}

	public void OnSelectItem(GameObject obj)
	{
		foreach (GameObject t in targets)
		{
			if (t != null && t != gameObject)
				t.SendMessage("OnSelectItem", obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
