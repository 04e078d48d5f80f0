/*
 * Lets one part of a message dialog pass presses on to the sender object as a named message.
 */
using UnityEngine;

public class message_button_element : MonoBehaviour 
{
	public enum ElementType
	{
		Message, 
		Button1,
		Button2,
		Extra,
		Icon,

		InputField
	}
	
	public ElementType type;

	private string text;
	[HideInInspector] public GameObject sender;
	
	public string command = string.Empty;

	[HideInInspector]
	public string Text
	{
		get{ return text; }
		set
		{
			text = value;
			// Writes the text into the first UILabelDynamic on this object or its children;
			// without one, only the field changes.
			UILabelDynamic label = base.gameObject.GetComponentInChildren<UILabelDynamic>();
			if(label != null) label.TextKey = text;
		}
	}

	public void OnEnable()
	{
		Debug.Log("Enabled");
	}

	void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			if(command != string.Empty && (type == ElementType.Button1 || type == ElementType.Button2) )
			{
				if(sender != null)
				{
					sender.SendMessage(command);
				}
			}
			else if(command != string.Empty && (type == ElementType.InputField ) )
			{
				if(sender != null)
				{					
					sender.SendMessage(command, text);
				}
			}
		}
		
		// Runs on every OnPress call, press and release alike, whether or not a command was sent.
		GuiManager.DestroyOkMessage();
	}
}
