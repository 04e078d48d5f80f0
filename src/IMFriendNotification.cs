/// <summary>
/// Pairs a friend ID with a boolean notification flag for that friend.
/// </summary>
public class IMFriendNotification
{
    public string friendID;
    public bool isNotification;
}
