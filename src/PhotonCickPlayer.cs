/*
 * Kick control on a player row, visible only to the master client and never on the local player's
 * own row; a press closes the connection of the player held by the parent's
 * PhotonPlayerInformation.
 */
using UnityEngine;

public class PhotonCickPlayer : MonoBehaviour
{
	void Awake()
	{
	}
	
	void Start()
	{
	}
	
	public void Set(PhotonPlayerInformation owner)
	{
        if (!PhotonNetwork.isMasterClient)
        {
            gameObject.SetActive( false );
        }
        if (owner.player == PhotonNetwork.player)
        {
            gameObject.SetActive( false );
        }
	}
	
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            PhotonPlayerInformation ppInfo = transform.parent.GetComponent<PhotonPlayerInformation>();
            if (ppInfo.player != PhotonNetwork.player)
            {
                PhotonNetwork.CloseConnection(ppInfo.player);
            }
        }
    }
}
