/// <summary>
/// Pairs a friend ID with a room ID, both as strings.
/// </summary>
public class IMFriendRoomStatus
{
    public string friendID;
    public string roomID;
}
