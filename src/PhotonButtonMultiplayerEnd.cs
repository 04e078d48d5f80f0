/*
 * Leaves the current Photon room when pressed or when a create, join, connection or authentication
 * failure arrives, and returns the player to the room list. isPressedByUser separates a user exit
 * from a network one. OnLeftRoom and OnDisconnectedFromPhoton reopen the room list only when no
 * press started the exit.
 */
using System.Net.Sockets;
using UnityEngine;

public class PhotonButtonMultiplayerEnd : MonoBehaviour
{
    bool isPressedByUser;

	void Start ()
	{
	
	
	}
	
	void OnPress (bool isPressed)
	{
		if (isPressed)
		{
			isPressedByUser = true;
            if (PhotonNetwork.inRoom)
            {
                PhotonNetwork.LeaveRoom();
            }
            
		}
	}
    
    /// <summary>
    /// Shared by every failure callback: leaves any room, presses the show-all-rooms button if it
    /// exists and destroys the multiplayer loading progress.
    /// </summary>
    void fail()
    {
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
        if (PhotonShowAllRoomsButton.Instance)
        {
            PhotonShowAllRoomsButton.Instance.SendMessage("OnPress", true);
        }
        ProgressLoadingMultiLevel.DoDestroy();
    }

    void OnPhotonCreateRoomFailed()
    {
        fail();
    }
    
    void OnPhotonJoinRoomFailed()
    {
        GuiManager.ShowFailedToJoinRoom();
        fail();
    }
    
    void OnConnectionFail()
    {
        fail();
    }
    
    void OnCustomAuthenticationFailed()
    {
        fail();
    }
    
    void OnFailedToConnectToPhoton(NetworkConnectionError info)
    {
        fail();
    }

	void OnLeftRoom()
	{
        // A running Everyplay recording is stopped on every room exit, before the press check.
        if ( EveryplayManager.EnableEveryplay && EveryplayManager.EnableInMultiplayer && Everyplay.IsRecording() )
    	{
        	EveryplayManager.StopRecord();
    	}
        if (isPressedByUser) return;
        
        Debug.Log("ButtonMultiplayerEnd : OnDisconnectedFromServer ");
        if (PhotonShowAllRoomsButton.Instance)
        {

            PhotonShowAllRoomsButton.Instance.SendMessage("OnPress", true);
        }
    }
    
    void OnDisconnectedFromPhoton()
    {
        
        if (isPressedByUser) return;
        
        Debug.Log("ButtonMultiplayerEnd : OnDisconnectedFromServer ");
        if (PhotonShowAllRoomsButton.Instance)
        {
            PhotonShowAllRoomsButton.Instance.SendMessage("OnPress", true);
        }
    }

	void OnDestroy()
	{
        NetworkLobby lobby = NetworkLobby.Instance;
        // Destroying the button without a press leaves the room as a press would, except while the
        // lobby state is "DoStartGame" or "DoConnect".
        if (!isPressedByUser && lobby!=null && lobby.state != "DoStartGame" && lobby.state != "DoConnect")
		{
			OnPress (true);
		}
	}
	
	public void OnMasterClientSwitched(PhotonPlayer player)
	{
	}
}
