/// <summary>
/// Carries one integer state for the push-notification setting.
/// </summary>
public class IMRequestPushNotificationSetting
{
	public int state;
}
