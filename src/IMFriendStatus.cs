/// <summary>
/// Pairs a friend ID with an integer status value for that friend.
/// </summary>
public class IMFriendStatus
{
	public string friendID;
	public int status;
}
