using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The room list: one row (a copy of roomIcon, drawn by MultiplayerUpdateHostIcon from its
/// HostInformation) per room of NetworkLobby's sorted list: the web room list (get_game_list.jsp)
/// while NetworkLobby.UseWebRooms, otherwise Photon's lobby list, read again every 2 s. The row's
/// click (Join, sent with the row) joins its room through RoomJoiner, and the room screen opens once
/// it is joined.
/// </summary>
public class MultiplayerRoomsFiller : MonoBehaviour
{
	public GameObject roomIcon;
	public UITable table;

	List<RoomInfo> rooms = new List<RoomInfo>();
	List<WebRoomInfo> webRooms = new List<WebRoomInfo>();
	List<GameObject> rows = new List<GameObject>();
	bool joining;

	void OnEnable()
	{
		if (NetworkLobby.UseWebRooms)
			NetworkLobby.DoFetchingWebRooms(Fill);
		else
			InvokeRepeating("Fill", 0f, 2f);
	}

	void OnDisable()
	{
		NetworkLobby.StopFetchingWebRooms(Fill);
		CancelInvoke("Fill");
	}

	void Fill()
	{
		foreach (GameObject row in rows)
		{
			row.SetActive(false);
			Destroy(row);
		}
		rows.Clear();
		bool web = NetworkLobby.UseWebRooms;
		if (web)
			NetworkLobby.getSortedRoomsList(ref webRooms, null);
		else
			NetworkLobby.getSortedRoomsList(ref rooms, null);
		for (int i = 0; i < (web ? webRooms.Count : rooms.Count); i++)
		{
			IDictionary props = web ? (IDictionary)webRooms[i].CreateOptions.CustomProperties : rooms[i].customProperties;
			GameObject row = (GameObject)Instantiate(roomIcon);
			row.name = "room_" + i;
			row.transform.parent = table.transform;
			row.transform.localScale = roomIcon.transform.localScale;
			row.SetActive(true);
			HostInformation info = row.GetComponent<HostInformation>();
			info.hostData = new HostData();
			info.hostData.gameName = Convert.ToString(props["playerName"]);
			info.hostData.ip = new string[] { ConfigFile.MASTER_SERVER_HOST };
			info.hostData.connectedPlayers = web ? webRooms[i].ActorNr : rooms[i].playerCount;
			info.hostData.playerLimit = web ? webRooms[i].CreateOptions.MaxPlayers : rooms[i].maxPlayers;
			info.level = (string)props["gameTrack"];
			row.SendMessage("Fix");
			rows.Add(row);
		}
		table.Reposition();
	}

	void Join(GameObject row)
	{
		int i = rows.IndexOf(row);
		if (i < 0)
			return;
		joining = true;
		if (NetworkLobby.UseWebRooms)
			RoomJoiner.Join(null, webRooms[i], false);
		else
			RoomJoiner.Join(rooms[i], null, false);
	}

	void OnJoinedRoom()
	{
		if (joining)
			GuiManager.PushGui("photon_multiplayer_players", "photon_multiplayer_menu");
		joining = false;
	}
}
