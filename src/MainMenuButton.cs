using UnityEngine;

/// <summary>
/// The pause menu's "Main Menu Button" (GUIManager clicks it on Escape while paused): back to the
/// garage. In a room the room is left, and NetworkLobby takes the player to the garage; otherwise
/// the garage loads at once.
/// </summary>
public class MainMenuButton : MonoBehaviour
{
	void OnClick()
	{
		if (PhotonNetwork.inRoom)
			PhotonNetwork.LeaveRoom();
		else
			ProgressLoadingLevel.loadLevel(NetworkChecker.sceneToLoad);
	}
}
