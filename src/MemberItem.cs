using UnityEngine;

/// <summary>
/// One row of the club member list: name, points, flag, online state, the kick selection and a
/// join button while the member plays in a room that has a free slot.
/// </summary>
public class MemberItem : BetterListItem {

	public UILabelDynamic name;
	public UILabelDynamic points;
	public UILabelDynamic rank;
	public UITextureDynamic flag;
	public GameObject onlineIcon;
	public GameObject playingIcon;
	public GameObject selectedMark;
	public GameObject joinButton;

	DriftClubMember member;

	void Awake () {
		base.Awake();
	}

	public void Setup(DriftClubMember mem, int itemIndex){
		if (!inited){
			Awake();
		}

		member = mem;

		if (member != null){
			transform.localScale = targetScale;

			name.TextKey = string.IsNullOrEmpty(member.name) ? member.profileID : member.name;
			points.TextKey = member.point.ToString();
			if (rank != null){
				rank.TextKey = (itemIndex + 1).ToString();
			}
			if (flag != null && !string.IsNullOrEmpty(member.country_code)){
				flag.File = "flags/flag_" + member.country_code;
			}
			UpdateStatus();
		}
		else{
			transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
		}
	}

	/// <summary>
	/// Chat status 2 is online and 6 is in a game, as MyClub counts them.
	/// </summary>
	public void UpdateStatus(){
		if (member == null){
			return;
		}
		int status = ChatManager.Instance != null ? ChatManager.Instance.GetUserStatus(member.profileID) : 0;
		if (onlineIcon != null){
			onlineIcon.SetActive(status == 2 || status == 6);
		}
		if (playingIcon != null){
			playingIcon.SetActive(status == 6);
		}
		if (selectedMark != null){
			selectedMark.SetActive(member.selected);
		}
		if (joinButton != null){
			joinButton.SetActive(member.room != null || member.webRoom != null);
		}
	}

	void OnClick(){
		if (member == null){
			return;
		}
		member.selected = !member.selected;
		UpdateStatus();
	}

	void OnJoin(){
		if (member == null || (member.room == null && member.webRoom == null)){
			return;
		}
		if (NetworkLobby.IsRoomSoccer(member.room, member.webRoom) && !ToggleUnlockButton.SoccerArena){
			GuiManager.ShowYouDontHaveSoccerArena();
			return;
		}
		RoomJoiner.Join(member.room, member.webRoom, true);
	}
}
