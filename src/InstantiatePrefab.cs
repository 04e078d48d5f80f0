/*
 * Sets up an AI prefab for the "Drift War" mode. The last InstantiatePrefab to wake becomes the
 * static instance. InitAI disables the component in every other mode, instantiates prefab when
 * offline, and creates nothing when online.
 */
using UnityEngine;

public class InstantiatePrefab : MonoBehaviour {
    public GameObject prefab;
    public Vector3 pos;
    public Quaternion rot;

    internal static InstantiatePrefab instance;

    void Awake()
    {
        instance = this;
    }

    internal void InitAI()
    {
        string gameModeStr = GameSession.instance.gameModeStr;

        if (gameModeStr != "Drift War")
        {
            this.enabled = false;
            return;
        }

        if (NetworkLobby.IsMultiplayer())
        {
            if (PhotonNetwork.isMasterClient)
            {
                Debug.LogError("are we using this?");
            }
        }
        else
        {
            Instantiate(prefab);
        }
    }
}
