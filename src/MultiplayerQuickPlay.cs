using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Quick play: connects, then joins an open room of this game version that is still waiting, no
/// password, trying the player's own rank band first (NetworkLobby.Range1..3 buckets) and widening
/// it up to FindMatchRangRetryCount times; with a club event running ("ClubEvent") rooms with
/// club players come first. With no such room it creates one for the saved track.
/// </summary>
public class MultiplayerQuickPlay : MonoBehaviour
{
	public void OnClick()
	{
		StopCoroutine("quickPlay");
		StartCoroutine("quickPlay");
	}

	IEnumerator quickPlay()
	{
		while (NetworkLobby.FindingBestRegion)
		{
			yield return null;
		}
		NetworkLobby.Connect();
		while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
		{
			yield return new WaitForSeconds(0.2f);
		}
		GuiManager.DestroyLastProgress();
		// The room list comes a moment after joining the lobby.
		yield return new WaitForSeconds(1f);

		bool clubEvent = PlayerPrefsWrapper.GetString("ClubEvent", "false") == "true";
		float rank = GameData.Current.rank;
		List<RoomInfo> rooms = new List<RoomInfo>();
		NetworkLobby.getSortedRoomsList(ref rooms, null);
		for (int retry = 0; retry < NetworkLobby.FindMatchRangRetryCount; retry++)
		{
			RoomInfo room = rooms.Find(r => Fits(r, retry, rank, clubEvent)) ?? (clubEvent ? rooms.Find(r => Fits(r, retry, rank, false)) : null);
			if (room != null)
			{
				RoomJoiner.Join(room, null, clubEvent);
				yield break;
			}
		}
		GameManager.gameType = "multiplayer";
		NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.Create_Room(PlayerPrefsWrapper.GetString("gameTrack")));
	}

	/// <summary>
	/// retry 0..2 compares the rank buckets rank1..rank3; later tries take any rank.
	/// </summary>
	static bool Fits(RoomInfo r, int retry, float rank, bool needClub)
	{
		var p = r.customProperties;
		if (r.playerCount >= r.maxPlayers || !p.ContainsKey("version") || (double)p["version"] != NetworkLobby.version)
		{
			return false;
		}
		if ((p.ContainsKey("gameIsPlaying") && (bool)p["gameIsPlaying"]) || (p.ContainsKey("sessionIsBlocked") && (bool)p["sessionIsBlocked"]))
		{
			return false;
		}
		if (NetworkLobby.IsRoomPasswordProtected(r, null) || (NetworkLobby.IsRoomSoccer(r, null) && !ToggleUnlockButton.SoccerArena))
		{
			return false;
		}
		if (needClub && !(p.ContainsKey("hasClub") && (bool)p["hasClub"]))
		{
			return false;
		}
		float[] ranges = { NetworkLobby.Range1, NetworkLobby.Range2, NetworkLobby.Range3 };
		if (retry < ranges.Length)
		{
			string key = "rank" + (retry + 1);
			return p.ContainsKey(key) && (int)p[key] == (int)(rank / ranges[retry]);
		}
		return true;
	}
}
