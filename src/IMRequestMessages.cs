/// <summary>
/// Names the from and to user IDs for a message request.
/// </summary>
public class IMRequestMessages
{
	public string from;
	public string to;
}
