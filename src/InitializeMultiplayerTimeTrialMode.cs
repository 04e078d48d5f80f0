using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Multiplayer rounds, on the session object next to InitializeTimeTrialMode. It shows the local
/// car to the other players, relays cone takes so every client records them, keeps the players'
/// scores ("score") and best rally times ("rallytime") in their Photon properties, counts the
/// round down and, on the master client, spawns the cones and ends the round.
/// </summary>
public class InitializeMultiplayerTimeTrialMode : Photon.MonoBehaviour
{
	internal static InitializeMultiplayerTimeTrialMode instance;

	GameSession session;
	bool gameOverSent;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		session = GameSession.instance;
	}

	/// <summary>
	/// Switched on for a multiplayer round: the local car takes the session's car id as its view
	/// id and is created on the other clients (buffered, so later joiners get it too).
	/// </summary>
	void OnEnable ()
	{
		session = GameSession.instance;
		if (session == null || session.PlayerCar == null || !PhotonNetwork.connected || session.IsReplay)
			return;

		PhotonView view = session.PlayerCar.GetComponent<PhotonView>();
		if (view != null)
			view.viewID = session.mainCarId;

		Transform car = session.PlayerCar.transform;
		photonView.RPC("createRemoteCar", PhotonTargets.AllBuffered, session.carModel, session.mainCarId,
			car.position, car.forward, PlayerPrefsWrapper.GetString("playerName", "Player"),
			EncryptedPlayerPrefs.GetString("Country", string.Empty));
	}

	[PunRPC]
	void createRemoteCar (string prefab, int carId, Vector3 pos, Vector3 forward, string playerName, string country)
	{
		if (session == null)
			session = GameSession.instance;
		// The sender's own car already exists.
		if (carId == session.mainCarId)
			return;
		session.CreateCar(prefab, carId, pos, forward, false, playerName, country);
	}

	/// <summary>
	/// Master client, before the countdown: the room is marked as playing and the scores cleared.
	/// </summary>
	public void PreStartMultiplayerMode ()
	{
		Hashtable roomProps = new Hashtable();
		roomProps["gameIsPlaying"] = true;
		PhotonNetwork.room.SetCustomProperties(roomProps);
		gameOverSent = false;
	}

	/// <summary>
	/// "Go": the local score starts at 0 and the master places the first cone (not in hangouts).
	/// </summary>
	public void StartMultiplayerMode ()
	{
		gameOverSent = false;
		Hashtable props = new Hashtable();
		props["score"] = 0;
		PhotonNetwork.player.SetCustomProperties(props);

		if (PhotonNetwork.isMasterClient && !session.isFreeMode)
			spawnCone();
	}

	void spawnCone ()
	{
		Vector3 pos = session.getRandomConePos();
		Vector3 normal = session.coneSpawnPoint != null ? session.coneSpawnPoint.up : Vector3.up;
		if (ConeLocator.all.Count > 0)
		{
			ConeLocator.GetPointOnMesh(ref pos, ref normal);
			pos.y += 0.075f;
		}
		session.photonView.RPC("SpawnCone", PhotonTargets.All, pos, normal);
	}

	/// <summary>
	/// The local car hit the cone: every client records the take.
	/// </summary>
	public void ConeTaken (NetworkRigidbody car)
	{
		photonView.RPC("coneTakenRPC", PhotonTargets.All, car.sessionId);
	}

	[PunRPC]
	void coneTakenRPC (int carId)
	{
		if (session == null)
			session = GameSession.instance;
		session.CollectCone(carId);
	}

	/// <summary>
	/// A recorded take is counted: the taker's cones, the local score and spree, and on the master
	/// the next cone.
	/// </summary>
	public void coneCollected (NetworkRigidbody player)
	{
		if (session.isGameOver)
			return;

		player.ConeCollected++;
		Tiger tiger = player.GetComponentInChildren<Tiger>();
		if (tiger)
			tiger.Events.Add("cone_collected");

		if (player == session.rigidPlayer)
		{
			Hashtable props = new Hashtable();
			props["score"] = player.ConeCollected;
			PhotonNetwork.player.SetCustomProperties(props);
			session.coneSpreeCount++;
			if (session.coneSpree != null)
				session.coneSpree.ProcessSpree(session.coneSpreeCount);
			session.countLabel.text = ": " + player.ConeCollected;
		}
		else
		{
			session.coneSpreeCount = 0;
			if (session.coneSpree != null)
				session.coneSpree.firstBlood = true;
		}

		if (PhotonNetwork.isMasterClient && !session.IsReplay)
			spawnCone();
		session.updateRankLabel();
	}

	/// <summary>
	/// A finished rally or dune run: kept as the player's "rallytime" when it beats the last one.
	/// </summary>
	public void SaveRallyTime (float timer)
	{
		object old;
		double best = PhotonNetwork.player.customProperties.TryGetValue("rallytime", out old) ? (double)old : 0;
		if (best > 0 && timer >= best)
			return;
		Hashtable props = new Hashtable();
		props["rallytime"] = (double)timer;
		PhotonNetwork.player.SetCustomProperties(props);
	}

	void OnPhotonPlayerDisconnected (PhotonPlayer player)
	{
		NetworkRigidbody car = NetworkRigidbody.Get(player);
		if (car != null && session != null)
			session.DestroyCar(car.sessionId);
	}

	/// <summary>
	/// The round's clock in real time (time scale has no say online); the master ends the round
	/// for everyone.
	/// </summary>
	void Update ()
	{
		if (session == null || session.isGameOver || !session.gameStarted || session.isFreeMode || session.IsReplay)
			return;

		if (Time.realtimeSinceStartup - session.lastTime >= 1.0f)
		{
			session.SetTime(session.gameTime - 1);
			session.timeLeftLabel.text = GameSessionUtil.toTimeString(session.gameTime);
			session.lastTime = Time.realtimeSinceStartup;
		}
		session.totalTime = Time.realtimeSinceStartup - session.startTime;

		if (session.gameTime <= 0 && PhotonNetwork.isMasterClient && !gameOverSent)
		{
			gameOverSent = true;
			session.photonView.RPC("ShowGameOver", PhotonTargets.All);
		}
	}
}
