/*
 * Connects to Photon and opens the create-game screen when pressed. The connect coroutine first
 * stops the room-list button's coroutine of the same name and waits frame by frame while the best
 * region is found. It then polls every 0.5 s until connected, switches the GUI and blocks camera
 * rotation for 1000 s. OnJoinedRoom releases the parent click lock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

public class PhotonCreateHostButton : MonoBehaviour
{
    static public float clickTimeDuration = 0.5f;
    static public float lastClickedTime = 0;
    private Manager m;
    private GuiManager gui;

    bool pressed = false;

    void Start()
    { }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            pressed = true;
            GameManager.roomType = string.Empty;
            
            
            StartCoroutine("connect");
        }
    }

    IEnumerator connect()
    {
        PhotonShowAllRoomsButton.Instance.StopCoroutine("connect");
        while (NetworkLobby.FindingBestRegion)
        {
            yield return null;
        }
        NetworkLobby.Connect();

        while (!PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.5f);
        }
        GuiManager.DestroyLastProgress();
        GameManager.gameType = "multiplayer";
        GuiManager.SetGui("photon_CreateGame", "photon_multiplayer_menu");
        CameraRotate.instance.DisableRotating = 1000.0f;
    }
    
    void OnDestroy()
    {
    }
    
    void OnJoinedRoom()
    {
        UIClickParentLocker.clearClick(this);
    }
}
