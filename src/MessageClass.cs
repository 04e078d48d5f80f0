using System;

/// <summary>
/// Base of the chat payloads (ChatMessage, InviteMessage, AddFriendMessage, ChallengeMessage).
/// A message made in memory counts as loaded; one waiting for its bytes (SetData) is loaded once
/// its thread job has decoded them.
/// </summary>
[Serializable]
public class MessageClass : IThreadTask
{
	public int Type;
	public string Message;
	public string Time;
	public string ChannelName;

	private volatile bool isLoaded = true;

	public virtual string getString()
	{
		return "MessageClass";
	}

	public virtual void Show()
	{
	}

	public bool GetIsLoaded()
	{
		return isLoaded;
	}

	public void SetIsLoaded(bool loaded)
	{
		isLoaded = loaded;
	}
}
