/// <summary>
/// Pairs a friend ID with an integer status for a request.
/// </summary>
public class IMRequestFriendStatus
{
	public string friendID;
	public int status;
}
