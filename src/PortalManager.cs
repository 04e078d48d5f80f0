/*
 * Moves a car to the next of this object's spawn transforms in round-robin order and halves its
 * rigidbody velocity. In multiplayer the move happens only when the car's NetworkRigidbody reports
 * IsMine.
 */
using UnityEngine;

public class PortalManager : MonoBehaviour {

	private static PortalManager _instance;
	public Transform[] spawnPoints;
	/// <summary>
	/// Found with FindObjectOfType on first access and then cached, so only the first read scans
	/// the scene.
	/// </summary>
	public static PortalManager instance{
		get{
			if (_instance == null){
				_instance = FindObjectOfType<PortalManager>();
				
			}
			return _instance;
		}
	}

	private int _lastSpawnPoint = -1;
	/// <summary>
	/// Each read advances the index, wrapping after the last point: with 3 points, successive reads
	/// return 0, 1, 2, 0.
	/// </summary>
	private int lastSpawnPoint{
		get{
			if (_lastSpawnPoint < spawnPoints.Length-1){
				_lastSpawnPoint++;
			}else{
				_lastSpawnPoint = 0;
			}
			
			return _lastSpawnPoint;
		}
	}
	
	public void TeleportCar(CarControl car){
		if (car == null) return;
		
		NetworkRigidbody networkRigi = car.gameObject.GetComponent<NetworkRigidbody>();
		if (networkRigi == null) return;
		
		if (NetworkLobby.IsMultiplayer()){
			if (networkRigi.IsMine){
				Transform spawnPoint = spawnPoints[lastSpawnPoint];
				car.transform.position = spawnPoint.position;
				car.transform.rotation = spawnPoint.rotation ;
				networkRigi.rigidbody.velocity /= 2f;
			}	
		}else{
			Transform spawnPoint = spawnPoints[lastSpawnPoint];
			car.transform.position = spawnPoint.position;
			car.transform.rotation = spawnPoint.rotation ;
			networkRigi.rigidbody.velocity /= 2f;
		}
	}
}
