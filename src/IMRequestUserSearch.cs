/// <summary>
/// Carries the text of a user search request.
/// </summary>
public class IMRequestUserSearch
{
	public string text;
}
