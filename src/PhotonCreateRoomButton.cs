/*
 * Creates a Photon room for the track saved under "gameTrack" and reports back to a GameObject by
 * message.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

public class PhotonCreateRoomButton : MonoBehaviour
{
    public UILabel      serverLabel ;
    
    [HideInInspector]
    public GameObject    sender;
    [HideInInspector]
    public string        onSucceed;
    [HideInInspector]
    public string        onFailed;

    void Start()
    {
        logFlurry();
    }

    void logFlurry()
    {

    }

    void OnEnable()
    {
    }

    IEnumerator create()
    {
        // Running Create_Room on the lobby and yielding on it makes this coroutine wait until the
        // room creation coroutine ends.
        yield return NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.Create_Room(PlayerPrefsWrapper.GetString("gameTrack")));

        sender.SendMessage(onSucceed);
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            PlayerPrefsWrapper.SetInt("A9", 1);
            StartCoroutine(create());
        }
    }

    /// <summary>
    /// Adds itself to sender, stores the message names and starts at once; sender receives
    /// onSucceed through SendMessage after creation finishes.
    /// </summary>
    static public void Create(GameObject sender, string onFinishCall, string onFailCall)
    {
        PhotonCreateRoomButton createButton = sender.AddComponent<PhotonCreateRoomButton>();

        createButton.sender = sender;
        createButton.onSucceed = onFinishCall;
        createButton.onFailed = onFailCall;

        createButton.OnPress(true);
    }
}
