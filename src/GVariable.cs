/// <summary>
/// The remote config last received from get_config.jsp.
/// </summary>
public static class GVariable
{
	public static ConfigVariableReply reply;

	/// <summary>
	/// The named switch, or null when there is no reply yet or the reply lacks it, so callers keep
	/// their own value.
	/// </summary>
	public static string Get(string name)
	{
		if (reply == null || reply.Variables == null)
			return null;
		string value;
		return reply.Variables.TryGetValue(name, out value) ? value : null;
	}
}
