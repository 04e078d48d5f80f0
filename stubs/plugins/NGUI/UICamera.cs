// Stands in for NGUI's UICamera, written from the game's calls: the input dispatcher of the UI. It tracks the
// hovered and selected objects (telling them by "OnHover" and "OnSelect") and hands the host's input to scripts by
// SendMessage as NGUI does: Click sends "OnHover"(true), "OnPress"(true), "OnSelect", "OnPress"(false) and
// "OnClick"; Select changes the selection; Type sends "OnInput"(text) to the object it selects; Key sends
// "OnKey"(KeyCode) to the selected object, and Submit selects an object and presses Return on it. Input reaches
// only an active object whose collider (if it has one) is enabled, and only while some UICamera is enabled (the
// game turns them all off to block clicks); a scene without any UICamera takes input too.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static GameObject mHover;
	static GameObject mSelected;

	public static GameObject hoveredObject
	{
		get { return mHover; }
		set
		{
			if (mHover == value) return;
			GameObject old = mHover;
			mHover = value;
			if (old != null) old.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Whether the UI takes input now, and go can receive it.</summary>
	public static bool Accepts(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;

		UICamera[] cams = FindObjectsOfType<UICamera>();
		if (cams.Length == 0) return true;
		foreach (UICamera cam in cams)
			if (cam.enabled) return true;
		return false;
	}

	/// <summary>A mouse click on go. Returns false when the click could not reach it.</summary>
	public static bool Click(GameObject go)
	{
		if (!Accepts(go)) return false;
		hoveredObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		selectedObject = go;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>Selects go (or, with false, deselects it if it is selected).</summary>
	public static void Select(GameObject go, bool selected = true)
	{
		if (selected) selectedObject = go;
		else if (selectedObject == go) selectedObject = null;
	}

	/// <summary>Selects go and types text into it. Returns false when the input could not reach it.</summary>
	public static bool Type(GameObject go, string text)
	{
		if (!Accepts(go)) return false;
		selectedObject = go;
		go.SendMessage("OnInput", text, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>Selects go and presses Return on it: a text box sends its submit message.</summary>
	public static bool Submit(GameObject go)
	{
		if (!Accepts(go)) return false;
		selectedObject = go;
		return Key(KeyCode.Return);
	}

	/// <summary>A key press for the selected object. Returns false when nothing is selected.</summary>
	public static bool Key(KeyCode key)
	{
		GameObject go = selectedObject;
		if (go == null || !Accepts(go)) return false;
		go.SendMessage("OnKey", key, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
