/*
 * Runs one join attempt on a throwaway GameObject that carries the room, the web room and the club
 * flag between steps. Join either starts the join coroutine at once or, for a protected room,
 * shows the password prompt first. The coroutine waits for the region search and the lobby
 * connection, checks that the room has space, and asks for a token whose reply arrives in
 * TakeTheToken. The object destroys itself once the attempt ends: full room, wrong password,
 * cancel or token reply.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Joins a listed room (Photon or web room) on the player's behalf: asks for the password of a
/// protected room, connects to the room's region, gets a session token and joins. The lobby state
/// it sets ("Club" from the club screen, "ChatJoin" otherwise) tells the screen's OnJoinedRoom to
/// load a race already running.
/// </summary>
public class RoomJoiner : MonoBehaviour
{
	RoomInfo room;
	WebRoomInfo webRoom;
	bool fromClub;
	bool tokenRequested;

	public static void Join(RoomInfo room, WebRoomInfo webRoom, bool fromClub)
	{
		// With neither kind of room there is nothing to join, so no joiner object is made.
		if (room == null && webRoom == null)
		{
			GuiManager.CannotFindRoom();
			return;
		}
		RoomJoiner joiner = new GameObject("RoomJoiner").AddComponent<RoomJoiner>();
		joiner.room = room;
		joiner.webRoom = webRoom;
		joiner.fromClub = fromClub;
		// The prompt is given the joiner's object, which holds OnPasswordSubmit and
		// OnPasswordCancel.
		if (NetworkLobby.IsRoomPasswordProtected(room, webRoom))
		{
			GuiManager.ShowEnterPasswordMessage(joiner.gameObject);
		}
		else
		{
			joiner.StartCoroutine(joiner.join());
		}
	}

	void OnPasswordSubmit(string password)
	{
		if (NetworkLobby.IsRoomPasswordEquals(room, webRoom, password))
		{
			StartCoroutine(join());
		}
		else
		{
			GuiManager.ShowWrongPasswordMessage();
			Destroy(gameObject);
		}
	}

	void OnPasswordCancel(string password)
	{
		Destroy(gameObject);
	}

	IEnumerator join()
	{
		// Any current room is left first, and the loop below waits until the client is back in a
		// lobby.
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		while (NetworkLobby.FindingBestRegion)
		{
			yield return null;
		}
		if (webRoom != null)
		{
			NetworkLobby.Connect(webRoom.GetRegionCodeStr());
		}
		else
		{
			NetworkLobby.Connect();
		}
		while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
		{
			yield return new WaitForSeconds(0.2f);
		}
		GuiManager.DestroyLastProgress();

		// A web room's player count comes from ActorNr. Example: a room with 8 of 8 players stops
		// here with the room-full message.
		int playerCount = webRoom != null ? webRoom.ActorNr : room.playerCount;
		int maxPlayerCount = webRoom != null ? webRoom.CreateOptions.MaxPlayers : room.maxPlayers;
		if (playerCount >= maxPlayerCount)
		{
			GuiManager.ShowRoomIsFull();
			Destroy(gameObject);
			yield break;
		}
		NetworkLobby.Instance.state = "DoConnect";
		// This flag stops a second run of the coroutine from asking for a token again before the
		// reply comes. TakeTheToken clears it.
		if (!tokenRequested)
		{
			tokenRequested = true;
			InAppRecieptManager.GiveMeToken(gameObject, "TakeTheToken", string.Empty);
		}
	}

	public void TakeTheToken(TokenReply tokenReply)
	{
		tokenRequested = false;
		if (string.IsNullOrEmpty(tokenReply.Error))
		{
			ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
			props["SessionToken"] = tokenReply.Token;
			props["SessionVip"] = tokenReply.Vip;
			props["SessionSandKing"] = tokenReply.SandKing;
			props["SessionBeast"] = tokenReply.Beast;
			props["SessionClubCar"] = tokenReply.ClubCar;
			props["CarID"] = CarInformations.GetSelectedCarID();
			props["platform"] = NetworkLobby.DevicePlatform;
			PhotonNetwork.player.SetCustomProperties(props);

			// With no saved name, the player is called guest followed by a number from 0 to 998.
			PhotonNetwork.playerName = PlayerPrefsWrapper.GetString("playerName", "guest" + UnityEngine.Random.Range(0, 999));
			PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;
			PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
			PhotonNetwork.player.customProperties["rank"] = (float)GameData.Current.rank;
			PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier;
			if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null)
			{
				PhotonNetwork.player.customProperties["clubID"] = DriftClubManager.instance.joinedClub.club_info.name;
			}

			// This is set before JoinRoom so the lobby screen can tell where the join came from
			// when it completes.
			NetworkLobby.guiState = fromClub ? "Club" : "ChatJoin";
			PhotonNetwork.JoinRoom(webRoom != null ? webRoom.GameId : room.name);
		}
		else if (tokenReply.Error == "offline")
		{
			GuiManager.ShowDriftOnlineIsNotAvailableForOffline(tokenReply.Error);
		}
		else
		{
			GuiManager.ShowDriftOnlineIsNotAvailableForBadToken(tokenReply.Error);
		}
		Destroy(gameObject);
	}
}
