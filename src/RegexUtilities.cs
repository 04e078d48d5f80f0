using System.Text.RegularExpressions;

/// <summary>
/// Text checks with regular expressions.
/// </summary>
public static class RegexUtilities
{
	static readonly Regex email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

	/// <summary>
	/// One "@" with text on both sides and a dot in the domain, e.g. "a@b.com"; empty is invalid.
	/// </summary>
	public static bool IsValidEmail(string text)
	{
		return !string.IsNullOrEmpty(text) && email.IsMatch(text.Trim());
	}
}
