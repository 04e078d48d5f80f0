using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A car of the session: its session id, owner flags and per-session counters. It keeps every car
/// in <see cref="all"/>, moves it (Teleport, Reset, Pause/Resume) and, online, sends the owner's
/// pose and inputs to the other players and moves remote copies toward what they receive.
/// </summary>
public class NetworkRigidbody : Photon.MonoBehaviour
{
    public static List<NetworkRigidbody> all = new List<NetworkRigidbody>();

    public bool debug;

    internal int sessionId;
    internal bool IsMine = true;
    internal bool IsAI;
    internal bool IsPlayer;
    internal bool IsMultiplayer;

    internal int ConeCollected;
    internal int HatsOff;
    internal int SnowmanBusted;
    /// <summary>Seconds the last taken cone was worth, set by the cone when it is hit.</summary>
    internal float coneValue;
    internal string itemCollected = string.Empty;
    internal Transform lastConeTransform;

    internal string country = string.Empty;
    internal FootballTeam footballTeam = FootballTeam.None;

    internal CarControl carControl;
    internal AI4EdyVehiclePhysics ai;

    /// <summary>Remote copies move toward the last received pose at this rate.</summary>
    public float lerpSpeed = 10f;

    bool paused;
    Vector3 pausedVelocity;
    Vector3 pausedAngularVelocity;

    Vector3 netPosition;
    Quaternion netRotation = Quaternion.identity;
    Vector3 netVelocity;
    bool netReceived;

    void Awake()
    {
        all.Add(this);
        carControl = GetComponent<CarControl>();
        ai = GetComponent<AI4EdyVehiclePhysics>();
        // Online, only the owner of the view drives the car; offline every car is local.
        if (PhotonNetwork.connected && photonView != null)
        {
            IsMine = photonView.isMine;
        }
    }

    void OnDestroy()
    {
        all.Remove(this);
    }

    /// <summary>
    /// The car of the given player (AI cars excluded), or null.
    /// </summary>
    public static NetworkRigidbody Get(PhotonPlayer player)
    {
        return all.Find(x => x != null && !x.IsAI && x.photonView != null && x.photonView.owner == player);
    }

    public void Teleport(Vector3 pos, Quaternion rot)
    {
        transform.position = pos;
        transform.rotation = rot;
        if (rigidbody != null)
        {
            rigidbody.position = pos;
            rigidbody.rotation = rot;
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }
        netPosition = pos;
        netRotation = rot;
        netVelocity = Vector3.zero;
    }

    /// <summary>
    /// Stops the car. A full reset also clears the inputs and the session counters and tells the
    /// car's scripts (OnCarRespawned).
    /// </summary>
    public void Reset(bool full = true)
    {
        if (rigidbody != null)
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }

        if (!full)
        {
            return;
        }

        ConeCollected = 0;
        HatsOff = 0;
        SnowmanBusted = 0;
        coneValue = 0;
        itemCollected = string.Empty;
        if (carControl == null)
        {
            carControl = GetComponent<CarControl>();
        }
        if (carControl != null)
        {
            carControl.ResetInputs();
        }
        gameObject.SendMessage("OnCarRespawned", SendMessageOptions.DontRequireReceiver);
    }

    public void Pause()
    {
        if (paused || rigidbody == null)
        {
            return;
        }
        paused = true;
        pausedVelocity = rigidbody.velocity;
        pausedAngularVelocity = rigidbody.angularVelocity;
        rigidbody.isKinematic = true;
    }

    public void Resume()
    {
        if (!paused || rigidbody == null)
        {
            return;
        }
        paused = false;
        rigidbody.isKinematic = false;
        rigidbody.velocity = pausedVelocity;
        rigidbody.angularVelocity = pausedAngularVelocity;
    }

    /// <summary>
    /// In football, a car with a team shows its flag.
    /// </summary>
    public void SetFlagOut()
    {
        if (carControl == null)
        {
            carControl = GetComponent<CarControl>();
        }
        if (carControl != null)
        {
            carControl.flagOut = footballTeam != FootballTeam.None;
        }
    }

    /// <summary>
    /// Waits for the car to get its session id, then names it after its owner and registers it
    /// with the session so that it is recorded.
    /// </summary>
    public IEnumerator SetMultiplayerInfo()
    {
        while (GameSession.instance == null)
        {
            yield return null;
        }
        if (photonView != null && sessionId == 0)
        {
            sessionId = photonView.viewID;
        }
        if (photonView != null && photonView.owner != null && !IsAI)
        {
            name = photonView.owner.name;
        }
        IsMultiplayer = true;
        if (!GameSession.instance.cars.Contains(this))
        {
            GameSession.instance.cars.Add(this);
        }
    }

    /// <summary>
    /// Another player clicked this car's tiger (MidnightWindow): the event is recorded for the
    /// replay and played on the tiger here.
    /// </summary>
    [PunRPC]
    void syncTigerEvent(string tigerEvent)
    {
        GameSession session = GameSession.instance;
        if (session == null || GameManager.IsFullReplay)
        {
            return;
        }
        var action = new TiggerCarAction()
        {
            TimeStart = session.CurrentTime,
            TimeEnd = session.CurrentTime,
            CarId = sessionId,
            Event = tigerEvent
        };
        session.actions.AddLast(action);
        session.StartCoroutine(action.Apply(session));
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(rigidbody != null ? rigidbody.velocity : Vector3.zero);
            stream.SendNext(carControl != null ? carControl.steerInput : 0f);
            stream.SendNext(carControl != null ? carControl.motorInput : 0f);
        }
        else
        {
            netPosition = (Vector3)stream.ReceiveNext();
            netRotation = (Quaternion)stream.ReceiveNext();
            netVelocity = (Vector3)stream.ReceiveNext();
            float steer = (float)stream.ReceiveNext();
            float motor = (float)stream.ReceiveNext();
            if (carControl != null)
            {
                carControl.steerInput = steer;
                carControl.motorInput = motor;
            }
            netReceived = true;
        }
    }

    void FixedUpdate()
    {
        if (IsMine || !netReceived || paused || GameManager.IsFullReplay)
        {
            return;
        }
        float t = Mathf.Clamp01(Time.fixedDeltaTime * lerpSpeed);
        transform.position = Vector3.Lerp(transform.position, netPosition, t);
        transform.rotation = Quaternion.Slerp(transform.rotation, netRotation, t);
        if (rigidbody != null)
        {
            rigidbody.velocity = netVelocity;
        }
    }
}
