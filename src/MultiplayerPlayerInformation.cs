using UnityEngine;

/// <summary>
/// Data of one player row in the room: name, state, whether it hosts (master client) and whether
/// it is ready. Set fills it from the Photon player and lets MultiplayerUpdatePlayerIcon redraw.
/// </summary>
public class MultiplayerPlayerInformation : MonoBehaviour
{
	public PhotonPlayer player;
	public string name;
	public string state;
	public bool isServer;
	public bool readyToStart;

	public void Set(PhotonPlayer photonPlayer)
	{
		player = photonPlayer;
		name = photonPlayer.name;
		state = photonPlayer.customProperties.ContainsKey("state") ? (string)photonPlayer.customProperties["state"] : string.Empty;
		isServer = photonPlayer.isMasterClient;
		readyToStart = photonPlayer.customProperties.ContainsKey("readyToStart") && (bool)photonPlayer.customProperties["readyToStart"];
		SendMessage("Fix", SendMessageOptions.DontRequireReceiver);
	}
}
