/// <summary>
/// Pairs a friend ID with whether that friend is online.
/// </summary>
public class IMFriendOnline
{
    public string friendID;
    public bool isOnline;
}
