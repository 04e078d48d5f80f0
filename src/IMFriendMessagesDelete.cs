/// <summary>
/// Pairs a friend ID with a delete time, both as strings.
/// </summary>
public class IMFriendMessagesDelete
{
	public string friendID;
	public string deleteTime;
}
