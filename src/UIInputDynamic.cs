using UnityEngine;

/// <summary>
/// The game's text box: NGUI's UIInput (text, maxChars, submit) as the settings and plate screens
/// use it. Each change of its text is told to the event receiver (else its own object) as
/// "OnInputChanged" with the last character ('\b' once it is empty), so the screens follow the
/// typing (the plate screen prices the plate, the name box saves it).
/// </summary>
public class UIInputDynamic : UIInput
{
	string last = string.Empty;

	void Update()
	{
		if (text == last)
			return;
		last = text;
		GameObject to = eventReceiver != null ? eventReceiver : gameObject;
		to.SendMessage("OnInputChanged", last.Length > 0 ? last[last.Length - 1] : '\b', SendMessageOptions.DontRequireReceiver);
	}
}
