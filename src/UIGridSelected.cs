using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the draggable camera of a list of items (the children of nodesParent): keeps the items in
/// screen order (left to right, then top to bottom) and the selected one. Selecting tells the old
/// item "OnUnSelectItem", the new one "OnSelectItem", and each of eventReceivers
/// "OnSelectItem(item)", and moves the camera onto the item. A grid of cars starts on the car saved
/// as "car_body_model" (the car chosen last time), any other grid on its first item.
/// </summary>
public class UIGridSelected : MonoBehaviour
{
	public GameObject nodesParent;

	/// <summary>
	/// Told OnSelectItem with the selected item.
	/// </summary>
	public GameObject[] eventReceivers = new GameObject[0];

	/// <summary>
	/// Set when an item hides, so the table around it lays out again.
	/// </summary>
	public bool reposition;

	public bool moveCamera = true;
	public bool horizontal = true;

	private List<Transform> sortedChilds = new List<Transform>();
	private GameObject selected;

	public List<Transform> SortedChilds
	{
		get { return sortedChilds; }
	}

	public GameObject Selected
	{
		get { return selected; }
		set
		{
			if (value == selected)
				return;
			if (selected != null)
				selected.SendMessage("OnUnSelectItem", SendMessageOptions.DontRequireReceiver);
			select(value);
		}
	}

	void Awake()
	{
		CalculatedSorted();
	}

	void Start()
	{
		if (selected == null)
		{
			if (sortedChilds.Count == 0)
				CalculatedSorted();
			string saved = PlayerPrefsWrapper.GetString("car_body_model", string.Empty);
			Transform start = sortedChilds.Find(t => t.GetComponent<CarInformations>() != null && t.GetComponent<CarInformations>().GetCarName() == saved);
			if (sortedChilds.Count > 0)
				select((start != null ? start : sortedChilds[0]).gameObject);
		}
	}

	Transform itemsRoot
	{
		get { return nodesParent != null ? nodesParent.transform : transform; }
	}

	/// <summary>
	/// Reads the active items again and sorts them by position.
	/// </summary>
	public void CalculatedSorted()
	{
		sortedChilds.Clear();
		foreach (Transform t in itemsRoot)
		{
			if (t.gameObject.activeSelf)
				sortedChilds.Add(t);
		}
		sortedChilds.Sort((a, b) =>
		{
			Vector3 pa = a.localPosition;
			Vector3 pb = b.localPosition;
			if (horizontal && !Mathf.Approximately(pa.x, pb.x))
				return pa.x.CompareTo(pb.x);
			if (!Mathf.Approximately(pa.y, pb.y))
				return pb.y.CompareTo(pa.y);
			return pa.x.CompareTo(pb.x);
		});
	}

	/// <summary>
	/// Selects go even when it is already selected (the old item is not told to unselect).
	/// </summary>
	public void ForceSelected(GameObject go)
	{
		select(go);
	}

	/// <summary>
	/// Removes every item.
	/// </summary>
	public void Clear()
	{
		foreach (Transform t in itemsRoot)
		{
			t.parent = null;
			Destroy(t.gameObject);
		}
		sortedChilds.Clear();
		selected = null;
	}

	void select(GameObject go)
	{
		selected = go;
		if (go == null)
			return;
		go.SendMessage("OnSelectItem", SendMessageOptions.DontRequireReceiver);
		foreach (GameObject r in eventReceivers)
		{
			if (r != null)
				r.SendMessage("OnSelectItem", go, SendMessageOptions.DontRequireReceiver);
		}
		if (moveCamera)
		{
			Vector3 p = transform.position;
			if (horizontal)
				p.x = go.transform.position.x;
			else
				p.y = go.transform.position.y;
			transform.position = p;
		}
	}
}
