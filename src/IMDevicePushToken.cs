/// <summary>
/// Holds a device ID together with its push token string.
/// </summary>
public class IMDevicePushToken
{
	public string deviceID;
	public string deviceToken;
}
