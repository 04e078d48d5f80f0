using UnityEngine;

/// <summary>
/// The start button of the room screen: the lobby goes to its start state, which tells every
/// player this one is ready; the master client then counts down and loads the room's track.
/// </summary>
public class ButtonMultiplayerStart : MonoBehaviour
{
	void OnClick()
	{
		NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
		if (lobby && PhotonNetwork.inRoom && lobby.state != "DoStartGame")
			lobby.NextState("DoStartGame");
	}
}
