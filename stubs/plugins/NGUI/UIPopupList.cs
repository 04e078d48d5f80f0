// Stands in for NGUI's UIPopupList (a drop-down list), written from the game's calls (LanguageSelection): it keeps its
// items and the selection, shows the selection on textLabel, and sends functionName with the new selection to
// eventReceiver. A click opens the items as child buttons under "List"; clicking one selects it and closes the list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	public UILabel textLabel;

	string mSelection;
	GameObject mList;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			if (textLabel != null) textLabel.text = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	public bool isOpen { get { return mList != null; } }

	void OnClick()
	{
		if (isOpen) { Close(); return; }
		mList = new GameObject("List");
		mList.transform.parent = transform;
		foreach (string item in items)
		{
			GameObject go = new GameObject(item, typeof(BoxCollider), typeof(UILabel));
			go.transform.parent = mList.transform;
			go.GetComponent<UILabel>().text = item;
			go.AddComponent<Item>().list = this;
		}
	}

	void Close()
	{
		if (mList != null) Destroy(mList);
		mList = null;
	}

	class Item : MonoBehaviour
	{
		internal UIPopupList list;

		void OnClick()
		{
			list.selection = name;
			list.Close();
		}
	}
}
