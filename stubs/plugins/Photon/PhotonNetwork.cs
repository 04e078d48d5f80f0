// Stands in for Photon Unity Networking (PUN classic): PhotonNetwork, NetworkingPeer, ClientState, Region,
// PhotonPingManager, RoomOptions and TypedLobby, as the game's files call them. The Photon server is in-process:
// one region ("eu"), rooms kept in memory, connecting always succeeds. State changes at the call; the server's
// answer and PUN's callbacks (OnConnectedToPhoton, OnJoinedLobby, OnCreatedRoom, OnJoinedRoom, OnLeftRoom,
// OnPhotonPlayerConnected, ...) come on the next frame, sent by SendMessage to every MonoBehaviour's GameObject
// as PUN sends its PhotonNetworkingMessage calls. Other players of a room are simulated by a test or the host:
// SimulateRemoteRoom (a room hosted by another player), SimulateRemotePlayerJoin / SimulateRemotePlayerLeave.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum ClientState
{
	PeerCreated, ConnectingToNameServer, ConnectedToNameServer, ConnectingToMasterserver, JoinedLobby,
	ConnectingToGameserver, Joined
}

public class Region
{
	public string CodeStr;
	public int Ping;
}

public class TypedLobby
{
	public string Name;
	public LobbyType Type;
}

public class RoomOptions
{
	public bool IsVisible = true;
	public bool IsOpen = true;
	public byte maxPlayers;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

// The client's connection: its state and the server's region list.
public class NetworkingPeer
{
	public const string LocalRegion = "eu";
	public ClientState State { get; internal set; }
	public List<Region> AvailableRegions { get; set; }
	public string CloudRegion { get; internal set; }
	public int RoundTripTime { get; internal set; }
	internal string AppId, GameVersion;
	internal ConnectionProtocol Protocol;
	internal bool masterReached;

	public void SetApp(string appId, string gameVersion) { AppId = appId; GameVersion = gameVersion; }

	public bool ConnectToNameServer()
	{
		if (State != ClientState.PeerCreated) return false;
		State = ClientState.ConnectingToNameServer;
		PhotonNetwork.Later(() =>
		{
			if (State != ClientState.ConnectingToNameServer) return;
			State = ClientState.ConnectedToNameServer;
			AvailableRegions = new List<Region> { new Region { CodeStr = LocalRegion } };
		});
		return true;
	}

	public bool ConnectToRegionMaster(string region)
	{
		if (State != ClientState.PeerCreated && State != ClientState.ConnectedToNameServer) return false;
		CloudRegion = region;
		State = ClientState.ConnectingToMasterserver;
		PhotonNetwork.Later(() =>
		{
			if (State != ClientState.ConnectingToMasterserver) return;
			State = ClientState.JoinedLobby;
			masterReached = true;
			PhotonNetwork.SendMonoMessage("OnConnectedToPhoton");
			PhotonNetwork.SendMonoMessage("OnJoinedLobby");
		});
		return true;
	}
}

// Pings the regions the name server lists; here a ping is the round trip of one frame through the server.
public class PhotonPingManager
{
	readonly HashSet<Region> pinged = new HashSet<Region>();

	public bool Done
	{
		get
		{
			var regions = PhotonNetwork.networkingPeer.AvailableRegions;
			return regions != null && regions.All(pinged.Contains);
		}
	}

	public Region BestRegion
	{
		get
		{
			var regions = PhotonNetwork.networkingPeer.AvailableRegions;
			return regions == null ? null : regions.Where(pinged.Contains).OrderBy(r => r.Ping).FirstOrDefault();
		}
	}

	public IEnumerator PingSocket(Region region)
	{
		var watch = Stopwatch.StartNew();
		yield return null;
		region.Ping = (int)watch.ElapsedMilliseconds;
		pinged.Add(region);
	}
}

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static int sendRate = 20;
	public static bool isMessageQueueRunning = true;
	static readonly PhotonPlayer local = new PhotonPlayer(true, -1, string.Empty);
	static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static readonly Queue<KeyValuePair<long, Action>> answers = new Queue<KeyValuePair<long, Action>>();
	static readonly HashSet<int> allocatedViewIds = new HashSet<int>();
	static readonly Dictionary<GameObject, int> instantiated = new Dictionary<GameObject, int>();
	static readonly HashSet<int> blockedSendingGroups = new HashSet<int>(), blockedReceivingGroups = new HashSet<int>();
	static PhotonHandler handler;
	static Room current;
	internal static short levelPrefix;

	public static PhotonPlayer player { get { return local; } }
	public static string playerName { get { return local.name; } set { local.name = value; } }
	public static ClientState connectionStateDetailed { get { return networkingPeer.State; } }
	public static bool inRoom { get { return networkingPeer.State == ClientState.Joined; } }
	public static Room room { get { return inRoom ? current : null; } }
	/// <summary>
	/// Seconds since this class was first used, by the local clock. PUN's time is the server's
	/// clock, shared by the clients of a room.
	/// </summary>
	public static double time { get { return clock.Elapsed.TotalSeconds; } }

	public static bool connected
	{
		get
		{
			var state = networkingPeer.State;
			return state == ClientState.ConnectedToNameServer ||
				(networkingPeer.masterReached && state != ClientState.PeerCreated && state != ClientState.ConnectingToNameServer);
		}
	}

	public static PhotonPlayer masterClient
	{
		get { return room == null ? null : current.players.FirstOrDefault(p => p.ID == current.masterClientId); }
	}

	public static bool isMasterClient { get { return masterClient == local; } }

	// Outside a room the list holds the local player only.
	public static PhotonPlayer[] playerList { get { return room == null ? new[] { local } : current.players.ToArray(); } }

	/// <summary>
	/// The round trip here is the frame delay of the last answer run, not PUN's measured network
	/// round trip.
	/// </summary>
	public static int GetPing() { return networkingPeer.RoundTripTime; }

	/// <summary>
	/// Only stored, and nothing here reads it. PUN connects with the chosen protocol.
	/// </summary>
	public static void SwitchToProtocol(ConnectionProtocol protocol) { networkingPeer.Protocol = protocol; }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (networkingPeer.State != ClientState.PeerCreated)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'PeerCreated'. Current state: " + networkingPeer.State);
			return false;
		}
		networkingPeer.GameVersion = gameVersion;
		return networkingPeer.ConnectToRegionMaster(NetworkingPeer.LocalRegion);
	}

	public static void Disconnect()
	{
		if (networkingPeer.State == ClientState.PeerCreated) return;
		bool wasInRoom = inRoom;
		if (wasInRoom) LeaveCurrentRoom();
		networkingPeer.State = ClientState.PeerCreated;
		networkingPeer.masterReached = false;
		Later(() =>
		{
			if (wasInRoom) SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	// Lists the visible rooms with only the properties their creator made visible in the lobby.
	public static RoomInfo[] GetRoomList()
	{
		if (!connected) return new RoomInfo[0];
		return rooms.Values.Where(r => r.visible).Select(r => new RoomInfo(r.name, r.LobbyProperties(), r.playerCount, r.maxPlayers, r.open)).ToArray();
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!ReadyForRoom("CreateRoom")) return false;
		roomName = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
		var options = roomOptions ?? new RoomOptions();
		networkingPeer.State = ClientState.ConnectingToGameserver;
		Later(() =>
		{
			if (networkingPeer.State != ClientState.ConnectingToGameserver) return;
			if (rooms.ContainsKey(roomName))
			{
				networkingPeer.State = ClientState.JoinedLobby;
				SendMonoMessage("OnPhotonCreateRoomFailed");
				return;
			}
			Enter(rooms[roomName] = new Room(roomName, options));
			SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!ReadyForRoom("JoinRoom")) return false;
		networkingPeer.State = ClientState.ConnectingToGameserver;
		Later(() =>
		{
			if (networkingPeer.State != ClientState.ConnectingToGameserver) return;
			Room target;
			if (roomName == null || !rooms.TryGetValue(roomName, out target) || !target.open || target.IsFull)
			{
				networkingPeer.State = ClientState.JoinedLobby;
				SendMonoMessage("OnPhotonJoinRoomFailed");
				return;
			}
			Enter(target);
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (!inRoom)
		{
			Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room.");
			return false;
		}
		LeaveCurrentRoom();
		networkingPeer.State = ClientState.ConnectingToMasterserver;
		Later(() =>
		{
			SendMonoMessage("OnLeftRoom");
			if (networkingPeer.State != ClientState.ConnectingToMasterserver) return;
			networkingPeer.State = ClientState.JoinedLobby;
			SendMonoMessage("OnJoinedLobby");
		});
		return true;
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		if (customProperties == null) local.customProperties.Clear();
		else local.SetCustomProperties(customProperties);
	}

	// The master client removes another player from the room.
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient || kickPlayer == null || kickPlayer.isLocal)
		{
			Debug.LogError("CloseConnection: only the master client can remove another player.");
			return false;
		}
		return SimulateRemotePlayerLeave(kickPlayer);
	}

	public static void SetLevelPrefix(short prefix) { levelPrefix = prefix; }

	/// <summary>
	/// Nothing here reads the blocked receiving groups. In PUN, messages for a disabled group stop
	/// arriving.
	/// </summary>
	public static void SetReceivingEnabled(int group, bool enabled)
	{
		if (enabled) blockedReceivingGroups.Remove(group); else blockedReceivingGroups.Add(group);
	}

	public static void SetSendingEnabled(int group, bool enabled)
	{
		if (enabled) blockedSendingGroups.Remove(group); else blockedSendingGroups.Add(group);
	}

	public static int AllocateViewID()
	{
		int owner = Math.Max(local.ID, 0);
		for (int id = owner * MAX_VIEW_IDS + 1; id < (owner + 1) * MAX_VIEW_IDS; id++)
		{
			if (allocatedViewIds.Add(id)) return id;
		}
		throw new Exception("AllocateViewID() failed. Player " + owner + " is out of view IDs.");
	}

	// Creates the prefab from Resources for the local player; its PhotonViews get new view IDs and the local owner.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (!inRoom)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		var prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
			return null;
		}
		if (prefab.GetComponentsInChildren<PhotonView>(true).Length == 0)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Prefab must have a PhotonView component.");
			return null;
		}
		var go = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
		var views = go.GetComponentsInChildren<PhotonView>(true);
		foreach (var view in views)
		{
			view.viewID = AllocateViewID();
			view.group = group;
			view.prefix = levelPrefix;
		}
		instantiated[go] = local.ID;
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(local, time, views[0]), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView) Destroy(targetView.gameObject);
	}

	public static void Destroy(GameObject targetGo)
	{
		if (!targetGo) return;
		var view = targetGo.GetComponent<PhotonView>();
		if (view && !view.isMine && !isMasterClient)
		{
			Debug.LogError("Failed to network-remove GameObject " + targetGo.name + ": it is not the local player's and the client is not master.");
			return;
		}
		foreach (var v in targetGo.GetComponentsInChildren<PhotonView>(true)) allocatedViewIds.Remove(v.viewID);
		instantiated.Remove(targetGo);
		UnityEngine.Object.Destroy(targetGo);
	}

	public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
	{
		if (!isMasterClient && targetPlayer != local)
		{
			Debug.LogError("DestroyPlayerObjects() failed: only the master client can destroy another player's objects.");
			return;
		}
		foreach (var go in instantiated.Where(e => e.Value == targetPlayer.ID).Select(e => e.Key).ToList()) Destroy(go);
	}

	// Buffered RPCs live on the server for players joining later; the simulated players never send any, so only
	// the permission check remains.
	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
		if (!isMasterClient && targetPlayer != local) Debug.LogError("RemoveRPCs() failed: only the master client can remove another player's RPCs.");
	}

	// A room hosted by another (simulated) player, listed in the lobby for the local player to join.
	public static Room SimulateRemoteRoom(string roomName, RoomOptions options, string hostName, Hashtable hostProperties)
	{
		if (rooms.ContainsKey(roomName)) return null;
		var remoteRoom = rooms[roomName] = new Room(roomName, options ?? new RoomOptions());
		var host = new PhotonPlayer(false, remoteRoom.nextActor++, hostName);
		if (hostProperties != null) host.customProperties.Merge(hostProperties);
		remoteRoom.players.Add(host);
		remoteRoom.masterClientId = host.ID;
		return remoteRoom;
	}

	// Another player joins the local player's room: the master client hears of it by OnPhotonPlayerConnected.
	public static PhotonPlayer SimulateRemotePlayerJoin(string name, Hashtable properties)
	{
		if (!inRoom || !current.open || current.IsFull)
		{
			Debug.LogError("SimulateRemotePlayerJoin: the local player is not in a room that can take another player.");
			return null;
		}
		var remote = new PhotonPlayer(false, current.nextActor++, name);
		if (properties != null) remote.customProperties.Merge(properties);
		current.players.Add(remote);
		Later(() => SendMonoMessage("OnPhotonPlayerConnected", remote));
		return remote;
	}

	public static bool SimulateRemotePlayerLeave(PhotonPlayer remote)
	{
		if (!inRoom || remote == null || remote.isLocal || !current.players.Contains(remote)) return false;
		bool masterLeft = Remove(current, remote);
		var newMaster = masterClient;
		Later(() =>
		{
			SendMonoMessage("OnPhotonPlayerDisconnected", remote);
			if (masterLeft) SendMonoMessage("OnMasterClientSwitched", newMaster);
		});
		return true;
	}

	// A fresh start of the in-process server for a test or the host: no connection, no rooms, nothing pending.
	public static void SimulateServerRestart()
	{
		if (current != null) LeaveCurrentRoom();
		rooms.Clear();
		answers.Clear();
		local.customProperties.Clear();
		networkingPeer.State = ClientState.PeerCreated;
		networkingPeer.masterReached = false;
		networkingPeer.AvailableRegions = null;
		isMessageQueueRunning = true;
		blockedSendingGroups.Clear();
		blockedReceivingGroups.Clear();
	}

	static bool ReadyForRoom(string operation)
	{
		if (networkingPeer.State == ClientState.JoinedLobby) return true;
		Debug.LogError(operation + " failed. Client is not on the master server or not yet ready: " + networkingPeer.State);
		return false;
	}

	static void Enter(Room target)
	{
		local.ID = target.nextActor++;
		target.players.Add(local);
		if (target.masterClientId <= 0) target.masterClientId = local.ID;
		current = target;
		networkingPeer.State = ClientState.Joined;
	}

	// Leaves the room; the objects the room's players instantiated are cleaned up as PUN does.
	static void LeaveCurrentRoom()
	{
		Remove(current, local);
		current = null;
		local.ID = -1;
		foreach (var go in instantiated.Keys.ToList()) if (go) UnityEngine.Object.Destroy(go);
		instantiated.Clear();
		allocatedViewIds.Clear();
	}

	// Takes a player out of a room; an empty room closes, and a leaving master hands over to the lowest ID.
	// Returns whether the master client changed.
	static bool Remove(Room from, PhotonPlayer leaving)
	{
		from.players.Remove(leaving);
		if (from.players.Count == 0)
		{
			rooms.Remove(from.name);
			return false;
		}
		if (from.masterClientId != leaving.ID) return false;
		from.masterClientId = from.players.Min(p => p.ID);
		return true;
	}

	// Queues the server's answer, run by PhotonHandler on the next frame.
	internal static void Later(Action answer)
	{
		if (!handler)
		{
			var go = new GameObject("PhotonMono");
			handler = go.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		answers.Enqueue(new KeyValuePair<long, Action>(clock.ElapsedMilliseconds, answer));
	}

	internal static void Dispatch()
	{
		for (int n = answers.Count; n > 0 && isMessageQueueRunning; n--)
		{
			var answer = answers.Dequeue();
			networkingPeer.RoundTripTime = (int)(clock.ElapsedMilliseconds - answer.Key);
			answer.Value();
		}
	}

	internal static void SendMonoMessage(string methodName, params object[] args)
	{
		var done = new HashSet<GameObject>();
		foreach (UnityEngine.MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			if (!behaviour || !done.Add(behaviour.gameObject)) continue;
			if (args.Length == 0) behaviour.gameObject.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
			else behaviour.gameObject.SendMessage(methodName, args.Length == 1 ? args[0] : args, SendMessageOptions.DontRequireReceiver);
		}
	}

	internal static bool CanSend(int group) { return !blockedSendingGroups.Contains(group); }
}
