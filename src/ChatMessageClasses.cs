/*
 * Chat payloads whose JSON is decoded off the main thread. ChatMessage stores raw UTF-8 bytes
 * through SetData; DoThreadJob parses them into a temporary object, copies its fields into the
 * instance callers already hold, and marks it loaded. ChatMessageV2 adds receiver and room fields
 * and rewrites invite text. ChatOptions toggles a per-message options popup.
 */
using UnityEngine;
using System;
using System.Text;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;

public partial class ChatMessage : MessageClass
{
	public int linesCount;
	public int previewsLines;

	private byte[] data;

	public string getString()
	{
		return "ChatMessage";
	}
	
	public void Show()
	{
	}
	
	public virtual void RefreshJoinMessage(bool joined, bool playing)
	{
	}

	public byte[] GetData()
	{
		return data;
	}

	/// <summary>
	/// Clears the loaded flag so waiters block until DoThreadJob has copied the parsed fields in.
	/// </summary>
	public void SetData(byte[] data)
	{
		this.data = data;
		SetIsLoaded(false);
	}

	/// <summary>
	/// With no data it still marks the message loaded, with "null" text, so waiters stop.
	/// </summary>
	public override void DoThreadJob()
	{
		if(data == null)
		{
			Message = "null";
			SetIsLoaded(true);
			return;
		}

		var s = Encoding.UTF8.GetString(data);
		var t = LitJson.JsonMapper.ToObject<ChatMessage>(s);

		Type = t.Type;
		SenderId = t.SenderId;
		SenderName = t.SenderName;
		Message = t.Message;
		ChannelName = t.ChannelName;
		Time = t.Time;
		TimeInSeconds = t.TimeInSeconds;
		linesCount = t.linesCount;
		previewsLines = t.previewsLines;
		badge = t.badge;
		
		SetIsLoaded(true);
	}

}

public class ChatMessageV2 : ChatMessage
{
	public string ReceiverId;
	public string ReceiverName;
	public string RoomName;
	
	public ChatMessageV2()
	{
	}
	
	public string getString()
	{
		return "ChatMessageV2";
	}
	
	public void Show()
	{
	}

	/// <summary>
	/// Also copies the receiver and room fields. With no data, the "Loading..." placeholder text
	/// stays.
	/// </summary>
	public override void DoThreadJob()
	{
		if(GetData() == null)
		{
			SetIsLoaded(true);
			return;
		}
		
		var s = Encoding.UTF8.GetString(GetData());
		var t = LitJson.JsonMapper.ToObject<ChatMessageV2>(s);

		Type = t.Type;
		SenderId = t.SenderId;
		SenderName = t.SenderName;
		Message = t.Message;
		ChannelName = t.ChannelName;
		Time = t.Time;
		TimeInSeconds = t.TimeInSeconds;
		linesCount = t.linesCount;
		previewsLines = t.previewsLines;
		ReceiverId = t.ReceiverId;
		ReceiverName = t.ReceiverName;
		RoomName = t.RoomName;
		
		SetIsLoaded(true);
	}
	
	/// <summary>
	/// Applies only to Type 1 invites. The user's own invite reads "You invited X"; otherwise the
	/// text depends first on i_am_playing, then on joined.
	/// </summary>
	public override void RefreshJoinMessage(bool joined, bool i_am_playing)
	{
		if(Type == 1)
		{
			if(SenderId == ConfigFile.UserId)
			{
				this.Message = "[ffffff]You invited " + ReceiverName + " to play with you.";
			}
			else
			{
				if(i_am_playing)
				{
					this.Message = "[ffffff]" + SenderName + " invited you ,go to garage chat";					
				}
				else
				{
					if(joined)
					{
						this.Message = "[ffffff]" + SenderName + " invited you to play";						
					}
					else
					{
						this.Message = "[ffffff]" + SenderName + " invited you..please wait";
					}
				}
			}
		}
	}
}


public class ChatOptions : MonoBehaviour
{
	public GameObject Popup;
	public bool isShowing;
	
	ChatMessage chatMsg;

	public ChatOptions()
	{		
	}

	void Start()
	{		
	}
	
	/// <summary>
	/// Hides the options control on the user's own messages.
	/// </summary>
	public void Setup(ChatMessage msg)
	{
		chatMsg = msg;		
		if(chatMsg.SenderId.Equals(ConfigFile.UserId))
		{
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Asks ancestor objects to hide every options popup before toggling this one. RequireReceiver
	/// logs an error when no receiver exists.
	/// </summary>
	void OnClick()
	{
		Debug.Log("Show Chat options");
		SendMessageUpwards("HideAllChatOptions", SendMessageOptions.RequireReceiver);
		
		isShowing = (!isShowing);
		Popup.SetActive(isShowing);
	}
	
	void DoReport()
	{
		Debug.Log("DoReport");
	}
	
	public void Hide()
	{
		Popup.SetActive(false);
	}

	private void EnableButton(GameObject go)
	{
		go.collider.enabled = true;
		utiles.findChildByName<UITextureDynamic>(go, "texture", false).File = "GoldBlackButtoonL";
	}
	
	private void DisableButton(GameObject go)
	{
		go.collider.enabled = false;
		utiles.findChildByName<UITextureDynamic>(go, "texture", false).File = "GoldBlackButtoonL _d";
	}
}
