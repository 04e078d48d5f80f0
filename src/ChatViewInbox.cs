using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The private conversation list of the inbox: the same rows as ChatView, filled from the
/// friend's IM messages, with times measured against the inbox server clock.
/// </summary>
public class ChatViewInbox : ChatView
{
	protected override void Awake()
	{
		Init();
	}

	protected override void OnEnable()
	{
	}

	protected override void OnDisable()
	{
	}

	protected override void OnDestroy()
	{
	}

	/// <summary>
	/// Shows the messages in the order given; IM times are in milliseconds.
	/// </summary>
	public void LoadIMChat(List<IMMessage> imMsgs)
	{
		messages.Clear();
		if (imMsgs != null)
		{
			foreach (IMMessage im in imMsgs)
			{
				messages.Add(new ChatMessage()
				{
					SenderId = im.userID,
					SenderName = im.name,
					Message = im.message ?? string.Empty,
					TimeInSeconds = (im.timeInLong() / 1000).ToString()
				});
			}
		}
		if (messages.Count > maxMessages)
		{
			messages.RemoveRange(0, messages.Count - maxMessages);
		}
		Redraw(true);
	}
}
