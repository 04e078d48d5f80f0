using System;

/// <summary>
/// Private chat message asking the receiver to join a group; the same type carries the answer
/// (Accept or Reject) back to the group's members.
/// </summary>
[Serializable]
public class InviteMessage : MessageClass
{
	public string Sender;
	public bool Accept;
	public bool Reject;
	public ChatGroup Group;

	public override string getString()
	{
		return "InviteMessage";
	}
}
