// Stands in for PUN's PhotonPlayer, RoomInfo and Room as the game's files use them: names, IDs, custom
// properties (set locally at once; PUN's OnPhotonPlayerPropertiesChanged / OnPhotonCustomRoomPropertiesChanged
// follow on the next frame), player counts and the room's master client, kept by the in-process server in
// PhotonNetwork.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public readonly bool isLocal;
	public int ID { get; internal set; }
	public string name { get; set; }
	public Hashtable customProperties { get; private set; }

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		ID = actorID;
		this.name = name;
		customProperties = new Hashtable();
	}

	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		customProperties.Merge(propertiesToSet);
		if (PhotonNetwork.inRoom && PhotonNetwork.room.players.Contains(this))
		{
			var changed = new Hashtable(propertiesToSet);
			PhotonNetwork.Later(() => PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { this, changed }));
		}
	}

	public override string ToString()
	{
		return string.IsNullOrEmpty(name) ? string.Format("#{0:00}", ID) : string.Format("'{0}'", name);
	}
}

// A room as listed in the lobby.
public class RoomInfo
{
	public string name { get; private set; }
	public Hashtable customProperties { get; protected set; }
	readonly int listedCount;
	public virtual int playerCount { get { return listedCount; } }
	public int maxPlayers { get; protected set; }
	public bool open { get; protected set; }

	public RoomInfo(string roomName, Hashtable properties, int playerCount, int maxPlayers, bool open)
	{
		name = roomName;
		customProperties = properties;
		listedCount = playerCount;
		this.maxPlayers = maxPlayers;
		this.open = open;
	}
}

// The room the local player is in, as the server keeps it.
public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int masterClientId;
	internal int nextActor = 1;
	internal readonly bool visible;
	readonly string[] lobbyKeys;

	internal Room(string roomName, RoomOptions options)
		: base(roomName, new Hashtable(), 0, options.maxPlayers, options.IsOpen)
	{
		visible = options.IsVisible;
		lobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0];
		if (options.CustomRoomProperties != null) customProperties.Merge(options.CustomRoomProperties);
	}

	public override int playerCount { get { return players.Count; } }

	internal bool IsFull { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }

	internal Hashtable LobbyProperties()
	{
		return new Hashtable(customProperties.Where(p => lobbyKeys.Contains(p.Key as string)).ToDictionary(p => p.Key, p => p.Value));
	}

	// With expectedValues the update happens only while the room still holds those values (a check-and-swap).
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (propertiesToSet == null) return;
		if (expectedValues != null && expectedValues.Any(p => !Equals(customProperties[p.Key], p.Value))) return;
		customProperties.Merge(propertiesToSet);
		var changed = new Hashtable(propertiesToSet);
		PhotonNetwork.Later(() => PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed));
	}
}
