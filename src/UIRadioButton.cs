using UnityEngine;

/// <summary>
/// One of a group of buttons (the UIRadioButtons under the same parent) of which one is active.
/// Activating it (on the chosen trigger, on enable with activateOnEnable, or by Activate) turns the
/// others off, shows activeObject and sends functionName to target. Trigger None leaves only
/// Activate.
/// </summary>
public class UIRadioButton : MonoBehaviour
{
	public enum Trigger
	{
		None,
		OnClick,
		OnPress
	}

	public Trigger trigger = Trigger.OnClick;
	public bool activateOnEnable;
	public GameObject activeObject;
	public GameObject target;
	public string functionName;

	private bool isActive;

	public bool IsActive
	{
		get { return isActive; }
	}

	void OnEnable()
	{
		if (activateOnEnable)
			Activate();
	}

	void OnClick()
	{
		if (trigger == Trigger.OnClick)
			Activate();
	}

	void OnPress(bool pressed)
	{
		if (pressed && trigger == Trigger.OnPress)
			Activate();
	}

	public void Activate()
	{
		if (transform.parent != null)
		{
			foreach (Transform t in transform.parent)
			{
				UIRadioButton other = t.GetComponent<UIRadioButton>();
				if (other != null && other != this)
					other.setActive(false);
			}
		}
		setActive(true);
		if (target != null && !string.IsNullOrEmpty(functionName))
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	void setActive(bool state)
	{
		isActive = state;
		if (!state)
			activateOnEnable = false;
		if (activeObject != null)
			activeObject.SetActive(state);
	}
}
