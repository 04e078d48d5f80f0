/*
 * Fills one lobby player row from the MultiplayerPlayerInformation on the same object, then
 * refreshes its ping once a second. Fix sets name, state and server icon, and marks the local
 * player's name red. For a ready player it switches the background to its "_d" variant and shows
 * "Started" for the master client or "Ready" otherwise. Only then does it start _update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerUpdatePlayerIcon : MonoBehaviour
{
	public UITextureDynamic icon ;
	public UITextureDynamic background;
	public UILabelDynamic nameLabel ;
	public UILabelDynamic stateLabel ;	
	public UILabelDynamic pingLabel ;
	
	void Start ()
	{
	}
	
	void Fix ()
	{
		MultiplayerPlayerInformation pInfo = this.gameObject.GetComponent<MultiplayerPlayerInformation>();
		nameLabel.TextKey = pInfo.name ;
        stateLabel.TextKey = pInfo.state;
		if(pInfo.player == PhotonNetwork.player)
		{
            nameLabel.color = Color.red;
		}
       
		if(pInfo.isServer)
		{
			icon.enabled = true;
		}
		else
		{
			icon.enabled = false;
		}
        if(pInfo.readyToStart)
        {
            background.File += "_d";
            if (pInfo.player.isMasterClient)
            {
                stateLabel.TextKey = "Started";
            }
            else
            {
                stateLabel.TextKey = "Ready";
            }
        }
        StartCoroutine(_update(pInfo));
    }
    
    IEnumerator _update(MultiplayerPlayerInformation info)
    {
        // The lobby is looked up once per coroutine; rows for other players show whatever ping it
        // last stored for that player and name.
        NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
        while (true)
        {
            if (info.player == PhotonNetwork.player)
            {
                // The local row shows "-" rather than a number.
                pingLabel.TextKey = "-";
                // Each client measures its own ping and broadcasts it over RPC; rows for other
                // players read the value the lobby stored from that RPC.
                // Sends only while the lobby view's prefix is 0.
                if (lobby.photonView.prefix == 0)
                {
                    lobby.photonView.RPC("setPlayerPing", PhotonTargets.All, info.player, info.name, PhotonNetwork.GetPing());
                }
            }
            else
            {
                int ping = lobby.GetPlayerPing(info.player, info.name);
                pingLabel.TextKey = ping.ToString();
            }
            yield return new WaitForSeconds(1);
        }
    }
}
