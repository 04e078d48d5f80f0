/*
 * Forwards pointer events (hover in or out, press, release, click, or a press held down) to a
 * named function on a target object, passing the fixed bool parameter. Each event handler compares
 * the event with the configured trigger and calls Send. Send delivers the message with
 * SendMessage, either to the target alone or to the target and its descendants.
 */
using UnityEngine;

public class UIButtonMessageParam : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	public bool parameter;

	public Trigger trigger = Trigger.OnClick;

	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnHold }

	public bool includeChildren = false;

	/// <summary>
	/// Set by OnPress and read by Update, so the OnHold trigger calls Send once per frame for as
	/// long as the press lasts.
	/// </summary>
	private bool isHolded = false;
	
	void OnHover (bool isOver)
	{
		if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
			Send();
	}
	void OnPress (bool isPressed)
	{
		isHolded = isPressed;
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
			Send();
	}
	void OnClick ()
	{
		if (trigger == Trigger.OnClick) 
			Send();
	}
	void Update ()
	{
		if (isHolded && trigger == Trigger.OnHold) 
			Send();
	}

	void Send()
	{
		if (!enabled || !gameObject.activeSelf || string.IsNullOrEmpty(functionName)) return;
		// The fallback is stored in target, so an unset target keeps messaging this object on
		// later sends.
		if (target == null) target = gameObject;
		
		if (includeChildren)
		{
			// GetComponentsInChildren includes the target's own Transform, so the target gets the
			// message too; inactive descendants are skipped by default.
			Transform[] transforms = target.GetComponentsInChildren<Transform>();
			foreach (Transform t in transforms)
				t.gameObject.SendMessage(functionName, parameter, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(functionName, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}
}
