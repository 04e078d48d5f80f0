/*
 * Links a portal to a destination portal. Each portal's camera renders into its own 256×256 render
 * texture, and the paired portal displays that texture through an unlit material while turning to
 * face the main camera's parent. When a collider named "carcolider" enters, the destination portal
 * places the car at its own next spawn point. Awake creates the texture before Start builds the
 * materials, which is what lets a portal read its destination's texture.
 */
using UnityEngine;

public class PortalMirror : MonoBehaviour {

	public PortalMirror _destinationPortal;
	public MeshRenderer meshRenderer;
	public Transform[] spawnPoints;
	private LookAtTheTarget lookTarget;
	private GameSession session;
	
	public PortalMirror destinationPortal {
		get { return _destinationPortal; }
		set { _destinationPortal = value; }
	}
	
	private int _lastSpawnPoint = -1;
	/// <summary>
	/// Reading advances the shared index, wrapping to 0 after the last spawn point; for example, 2
	/// points give 0, 1, 0, 1.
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

	private void Awake(){
		camera.targetTexture = new RenderTexture (256, 256, 16,RenderTextureFormat.ARGB32);
		camera.targetTexture.Create();
	}
	
	private void Start () {
		session = GameSession.instance;
		Setup();

		LookAtMainCamera();
	}
	
	private void Setup (){
		Material[] materials = new Material[1];
		materials[0] = new Material (Shader.Find ("Mobile/Unlit (Supports Lightmap)"));
		// Needs destinationPortal set and its camera texture already created in its Awake.
		materials [0].mainTexture = destinationPortal.camera.targetTexture;
		meshRenderer.materials = materials;
	}
	
	private void LookAtMainCamera (){
		if (lookTarget == null){
			lookTarget = GetComponent<LookAtTheTarget>();
		}
		
		lookTarget.enabled = false;
			lookTarget.target = session.mainCamera.transform.parent;
		lookTarget.enabled = true;
	}

	public void OnTriggerEnter (Collider collision){
		// The comparison ignores case, so only a collider whose object name is "carcolider" in
		// some casing triggers a teleport.
		if (!collision.name.ToLower().Equals ("carcolider")) return;
		
		
		if (destinationPortal != null){
			// The car is taken from the colliding transform and its parents, and it is moved by
			// the destination, not by this portal.
			destinationPortal.Teleport (utiles.GetComponetInParent<CarControl>(collision.transform));
		}		
	}
	
	public void Teleport(CarControl car){
		if (car == null) return;
		
		NetworkRigidbody networkRigi = car.gameObject.GetComponent<NetworkRigidbody>();
		if (networkRigi == null) return;
		
		if (NetworkLobby.IsMultiplayer()){
			// In multiplayer a peer does nothing here unless IsMine is true for the car's network
			// rigidbody.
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
