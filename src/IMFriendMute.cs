/// <summary>
/// Pairs a friend ID with a boolean mute flag for that friend.
/// </summary>
public class IMFriendMute
{
    public string friendID;
    public bool isMute;
}
