/// <summary>
/// Wraps a single gift request sent as a notification.
/// </summary>
public class IMNewGiftReceivedNotification
{
    public GiftRequest request;
}
