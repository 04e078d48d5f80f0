/*
 * On click, moves the scene's NetworkLobby to its "JointHostState" state, if a lobby exists.
 */
using UnityEngine;

public class ButtonMultiplayerJoin : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

	void OnClick()
	{
		NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
		if (lobby)
			lobby.NextState("JointHostState");
	}
}
