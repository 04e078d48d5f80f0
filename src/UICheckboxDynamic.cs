using UnityEngine;

/// <summary>
/// A checkbox: a click flips it, shows or hides checkSprite and sends functionName with the new
/// state to eventReceiver (its own object when unset). updateCheckbox sets the state without
/// sending, for loading saved settings.
/// </summary>
public class UICheckboxDynamic : MonoBehaviour
{
	public GameObject checkSprite;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public bool startsChecked;

	private bool state;
	private bool started;

	public bool isChecked
	{
		get { return state; }
		set
		{
			updateCheckbox(value);
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			if (!string.IsNullOrEmpty(functionName))
				receiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Start()
	{
		if (!started)
			updateCheckbox(startsChecked);
	}

	public void updateCheckbox(bool value)
	{
		started = true;
		state = value;
		if (checkSprite != null)
			checkSprite.SetActive(value);
	}

	void OnClick()
	{
		isChecked = !state;
	}
}
