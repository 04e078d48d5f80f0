/// <summary>
/// Holds a message, the remaining time as text, and an integer ban_type.
/// </summary>
public class IMUserBanAction
{
    public string message;
    public string timeRemain;
    public int ban_type;
}
