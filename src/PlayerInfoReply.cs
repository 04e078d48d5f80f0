/// <summary>
/// Reply of get_player_info.jsp: the player's avatar address, or an error.
/// </summary>
public class PlayerInfoReply
{
	public string error;
	public string avatar_url;
}
