/// <summary>
/// Holds two integers: notification_setting and online_state.
/// </summary>
public class IMUserInfo
{
	public int notification_setting;
	public int online_state;
}
