/// <summary>
/// Four boolean flags: reviewBan, avatarBan, giftBan and pmBan.
/// </summary>
public class IMUpdateBanInfo
{
    public bool reviewBan;
    public bool avatarBan;
    public bool giftBan;
    public bool pmBan;
}
