/// <summary>
/// Pairs a friend ID with a read time string for a request.
/// </summary>
public class IMRequestSetRead
{
	public string friendID;
	public string readTime;
}
