/// <summary>
/// Carries one integer state for the online-status setting.
/// </summary>
public class IMRequestOnlineStatusSetting
{
	public int state;
}
