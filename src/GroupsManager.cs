using System;
using System.Collections.Generic;

/// <summary>
/// A chat group: its id is also the name of its chat channel.
/// </summary>
[Serializable]
public class ChatGroup
{
	public string GroupId;
	public string GroupName;
	public List<string> Members = new List<string>();
}

/// <summary>
/// The chat groups this player belongs to. Joining a group subscribes its channel through
/// ChatManager's group callbacks; leaving it unsubscribes.
/// </summary>
public class GroupsManager
{
	static GroupsManager instance;
	public static GroupsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GroupsManager();
			}
			return instance;
		}
	}

	public Dictionary<string, ChatGroup> MyGroups = new Dictionary<string, ChatGroup>();

	public void AddGroup(ChatGroup group)
	{
		if (group == null || string.IsNullOrEmpty(group.GroupId))
		{
			return;
		}
		MyGroups[group.GroupId] = group;
		if (ChatManager.Instance != null)
		{
			ChatManager.Instance.SendMessage("AddGroupCallBack", group.GroupId);
		}
	}

	public void RemoveGroup(ChatGroup group)
	{
		if (group == null || !MyGroups.Remove(group.GroupId))
		{
			return;
		}
		if (ChatManager.Instance != null)
		{
			ChatManager.Instance.SendMessage("RemoveGroupCallBack", group.GroupId);
		}
	}

	public void AddMember(string groupId, string member)
	{
		ChatGroup group;
		if (MyGroups.TryGetValue(groupId, out group) && !group.Members.Contains(member))
		{
			group.Members.Add(member);
		}
	}

	public void RemoveMember(string groupId, string member)
	{
		ChatGroup group;
		if (MyGroups.TryGetValue(groupId, out group))
		{
			group.Members.Remove(member);
		}
	}
}
