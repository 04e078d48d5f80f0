using UnityEngine;

/// <summary>
/// The "SelectRoom" window: the player picks one of their chat groups and the user it was opened
/// for gets an invite to it.
/// </summary>
public class SelectGroup : MonoBehaviour
{
	string userId;

	public void Setup(string userid)
	{
		userId = userid;
	}

	/// <summary>
	/// Sent with the chosen group's id by the group list.
	/// </summary>
	void OnSelectionChange(string groupId)
	{
		if (!string.IsNullOrEmpty(userId) && GroupsManager.Instance.MyGroups.ContainsKey(groupId))
		{
			ChatManager.Instance.SendInviteGroupRequest(userId, groupId);
		}
		Destroy(gameObject);
	}
}
