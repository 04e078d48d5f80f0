using System;

/// <summary>
/// One club member as the server lists it. selected marks the member for a kick; room or webRoom
/// is the game the member is playing and can be joined (set by MyClub from the room list).
/// </summary>
[Serializable]
public class DriftClubMember
{
	public string profileID;
	public string name;
	public int point;
	public string country_code;

	[NonSerialized]
	public bool selected;
	[NonSerialized]
	public RoomInfo room;
	[NonSerialized]
	public WebRoomInfo webRoom;
}
