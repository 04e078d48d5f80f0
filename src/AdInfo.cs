/// <summary>
/// The splash ad as get_ad.jsp describes it (also built in code for the test ad).
/// </summary>
public class AdInfo
{
	public string version;
	public bool release;
	public string text;
	public string url;
	public string serverImageUrl;
	public string serverImageUrl_thumbnail;
	public string error;
}
