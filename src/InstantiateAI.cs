/*
 * Spawns the AI opponents for the current difficulty at this object's child transforms, pairing
 * car name i with child i. Offline, each car goes straight to GameSession.CreateCar. Online, only
 * the master client deals the cars out: it keeps some and sends the rest through the buffered
 * createAIOnClient RPC, which creates a networked car in Photon group 10.
 */
using System;
using UnityEngine;


/*
 * Create AI according to difficulty
 */

public class InstantiateAI : Photon.MonoBehaviour
{
	[Serializable]
	public class CarsInluded{
		public string[] carNames;
	}
	public CarsInluded[] Levels;
	
	private NetworkLobby lobby;
	private GameSession session;
	
	void Awake()
	{
		if(PhotonNetwork.connected)
		{
			photonView.group = 10;
		}
	}
	
	void Start ()
	{
		session = GameSession.instance;
		lobby = NetworkLobby.Instance;
		
		string diff = GameSession.instance.currentDifficulty;
		// "Medium" gives row 1, "Hard" gives row 2, and any other string gives row 0.
		int diffLevel = ( diff.Equals("Medium")) ? 1 : (diff.Equals("Hard")) ? 2 : 0;
		int j = -1;
		for(int i = 0; i < Levels[diffLevel].carNames.Length; ++i)
		{
			string carNames = Levels[diffLevel].carNames[i];
			Transform spawn = this.transform.GetChild(i);
			
			if(!NetworkLobby.IsMultiplayer())
			{
				session.CreateCar(carNames, ((-i) - 1), spawn.position, spawn.forward, true, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty,string.Empty,string.Empty);
			}
			else if(PhotonNetwork.isMasterClient)
			{
				// With two players and four cars, j runs -1, 0, 1, then resets from 2 to -1. The
				// master keeps cars 0 and 3, and playerList[0] and playerList[1] get cars 1 and 2.
				if( j >= PhotonNetwork.playerList.Length )
				{
					j = -1;
				}
				if( j == -1)
				{
					createAIOnClient(PhotonNetwork.player, carNames, spawn.position, spawn.rotation);
				}
				else
				{
					photonView.RPC("createAIOnClient", PhotonTargets.AllBuffered, PhotonNetwork.playerList[j], carNames, spawn.position, spawn.rotation);
				}

				j += 1;
			}
		}
	}

	[PunRPC]
	void createAIOnClient(PhotonPlayer player, string carModel, Vector3 pos, Quaternion rot)
	{
		Debug.LogError("====================== is this used ====================== ");
		// The RPC is buffered to all clients, so every client runs it, but only the targeted
		// player goes on.
		if(PhotonNetwork.player == player)
		{
			GameObject obj = (GameObject) Resources.Load("AICars/" + carModel);
			
			if(obj != null)
			{
				GameObject go  = PhotonNetwork.Instantiate("AICars/"+carModel, pos, rot, 10);
				NetworkRigidbody rig = go.GetComponent<NetworkRigidbody>();
				rig.name = carModel + " " + UnityEngine.Random.Range(0, 10);
				rig.IsAI = true;
				rig.IsMultiplayer = true;
				NetworkLobby lobby = (NetworkLobby) FindObjectOfType(typeof(NetworkLobby));
				lobby.photonView.RPC("addPlayer", PhotonTargets.AllBuffered, PhotonNetwork.player, rig.name, PhotonNetwork.isMasterClient);
				
				DontGoThroughThings t = go.GetComponent<DontGoThroughThings>();
				if(t != null)
					DestroyObject(t);

				// The coroutine runs on this component, so it ends if this object is destroyed
				// first.
				StartCoroutine(rig.SetMultiplayerInfo());
			}
			else
			{
				Debug.LogError("car model is not found " + carModel);
			}
		}
	}
	
	void OnDestroy()
	{
	 
	}
	
}
