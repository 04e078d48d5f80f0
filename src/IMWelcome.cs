/// <summary>
/// Holds time, server and version values, all as strings.
/// </summary>
public class IMWelcome
{
    public string time;
    public string server;
    public string version;
}
