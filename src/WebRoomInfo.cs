using System;
using System.Collections.Generic;

/// <summary>
/// One room of the web room list (NetworkLobby.DoFetchingWebRooms, get_game_list.jsp), read with
/// LitJson. ActorNr is the room's player count; CreateOptions holds its size and the custom
/// properties the creator set.
/// </summary>
[Serializable]
public class WebRoomInfo
{
	public string GameId;
	public int ActorNr;
	public string Region;
	public WebRoomOptions CreateOptions = new WebRoomOptions();

	/// <summary>
	/// Region code as NetworkLobby.Connect takes it, e.g. "EU" or "eu/*" gives "eu".
	/// </summary>
	public string GetRegionCodeStr()
	{
		if (string.IsNullOrEmpty(Region))
		{
			return NetworkLobby.region;
		}
		string code = Region.ToLower();
		int slash = code.IndexOf('/');
		return slash >= 0 ? code.Substring(0, slash) : code;
	}
}

[Serializable]
public class WebRoomOptions
{
	public int MaxPlayers;
	public Dictionary<string, object> CustomProperties = new Dictionary<string, object>();
}
