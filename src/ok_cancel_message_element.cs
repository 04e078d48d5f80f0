/*
 * On press, OK and Cancel elements send txt to Sender as a message name; Message elements and an
 * empty txt send nothing.
 */
using UnityEngine;

public class ok_cancel_message_element : MonoBehaviour 
{
	public enum ElementType
	{
		Message, 
		OkButton,
		CancelButton
	}

	public ElementType type;

	private GameObject sender;
	
	public GameObject Sender
	{
		get{ return sender; }
		set{ sender = value; }
	}

	[HideInInspector]
	public string txt = string.Empty;
	
	void OnPress(bool isPressed)
	{
		if(isPressed && txt != string.Empty)
		{
			if(type == ElementType.OkButton || type == ElementType.CancelButton)
			{
				if(sender != null)
				{
					sender.SendMessage(txt);
				}
			}
		}
	}
}
