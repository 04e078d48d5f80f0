/*
 * Creates an entry and exit portal pair ahead of the player's car on the Insert key, a car
 * collider entering this trigger or an outside call, and destroys the pair on Delete. The entry
 * goes at the point GetValidPointFrom returns along the car's heading and is aligned to the
 * surface normal or a wall. The exit is searched from above the entry along the entry's forward.
 * Both portals are parented here and linked through their scripts, and Setup runs on the exit
 * before the entry. When time-trial mode is active it is told LookAtPortal or LookAtCone.
 */
using UnityEngine;

public partial class PortalSpawner : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it points to the last PortalSpawner to wake.
	/// </summary>
	static internal PortalSpawner instance;
	
	GameObject _prefabPortalEnter;
	GameObject _prefabPortalExit;

	PortalEnter portalEnterScript;
	PortalExit portalExitScript;
	
	public LayerMask layerMask;
	public LayerMask layerWall;
	public LayerMask layerGround;
	
	GameSession session;
		
	private void Awake (){
		instance =  this;
	}
	
	private void Update(){
		
		// Insert works only when no pair exists and Delete only when both scripts exist, so a key
		// press never makes a second pair or destroys a missing one.
		if (Input.GetKeyUp(KeyCode.Insert) && portalEnterScript == null && portalExitScript == null){
			InsertPortal();
		}

		if (Input.GetKeyUp(KeyCode.Delete) && portalEnterScript != null && portalExitScript != null){
			DeletePortal();
		}
	}
	
	/// <summary>
	/// Calls Resources.Load on every read and does not fill the backing fields.
	/// </summary>
	private GameObject prefabPortalEnter{
		get{
			return Resources.Load<GameObject>("PortalEnter");
		}
	}
	
	private GameObject prefabPortalExit{
		get{
			return Resources.Load<GameObject>("PortalExit");
		}
	}	

	private void Start () {
		session = GameSession.instance;
	}
	
   public void InsertPortal()
    {
        // OnTriggerEnter relies on this guard to leave an existing pair untouched.
        if (portalEnterScript != null) return;

        // Pega da posição atual do do player e rotação.
        Vector3 playerPos = session.PlayerCar.transform.position + (Vector3.up * 2f);
        Vector3 playerDir = session.PlayerCar.transform.forward;
        Quaternion playerRot = session.PlayerCar.transform.rotation;
    
        // Calcula a posição da porta 1.
        float maxDistance = 40f;
        Vector3 normalRaycast = new Vector3(0, 1, 0);
        Vector3 wallDirection = new Vector3(0, 0, 0);

        // The entry search starts 2 units above the car, runs along its forward for up to 40 units
        // and passes true. The surface normal and wall direction come back through the out
        // parameters.
        Vector3 spawnPosition = GetValidPointFrom(playerPos, playerDir, maxDistance, true, out normalRaycast, out wallDirection);

        // Pega a direção para cima do cone.
        Vector3 xRotExpectedDirection = session.coneSpawnPoint.up;

        Debug.DrawRay(spawnPosition, normalRaycast * 100f, Color.blue, 10f);

        Vector3 wallRotation = Vector3.zero;

        GameObject tempPortal1 = (GameObject)Instantiate(prefabPortalEnter, spawnPosition, Quaternion.LookRotation(normalRaycast));


        // A wall direction whose vertical part is outside ±0.1 is dropped, so (0, 0.3, 0.95)
        // becomes zero and the portal is handled as if on ground.
        if (wallDirection.y < -0.1f || wallDirection.y > 0.1f){
            wallDirection = Vector3.zero;
        }
        
        if (wallDirection == Vector3.zero) {
            // Removes the heading's component along the normal so it lies in the surface plane;
            // with heading (0,0,1) and normal (0,1,0) it stays (0,0,1), and the portal faces the
            // driving direction with the normal as up.
            wallRotation = playerDir - Vector3.Dot(playerDir, normalRaycast) * normalRaycast;
            tempPortal1.transform.rotation = Quaternion.LookRotation(wallRotation, normalRaycast);
        }else{
            // On a wall the portal faces against the wall direction and moves half a unit along
            // it; a step limit of 100 lets MoveTowards reach the target in one call.
            tempPortal1.transform.rotation = Quaternion.LookRotation(-wallDirection);
		 	tempPortal1.transform.position = Vector3.MoveTowards (tempPortal1.transform.position,  tempPortal1.transform.position + wallDirection * .5f, 100);
        }

        
        tempPortal1.transform.parent = this.transform;

        // Capta o script da porta criada
        portalEnterScript = tempPortal1.GetComponent<PortalEnter>();
        portalEnterScript.groundVector = Vector3.up;
        portalEnterScript.wallVector = wallDirection;

        portalEnterScript.target =  session.PlayerCar.transform;
        
        
        // The exit search reaches further, up to 70 units, starts 3 units above the entry, follows
        // the entry's forward and passes false.
        maxDistance = 70f;
        normalRaycast = Vector3.up;
        wallDirection = new Vector3(0, 0, 0);

        // Calcula a posição da porta 2.
        spawnPosition = GetValidPointFrom(Vector3.MoveTowards(tempPortal1.transform.position, tempPortal1.transform.position + (Vector3.up * 3), 100), tempPortal1.transform.forward, maxDistance, false, out normalRaycast, out wallDirection);

        // Pega a direção para cima do cone.
        xRotExpectedDirection = session.coneSpawnPoint.up;

        Debug.DrawRay(spawnPosition, normalRaycast * 100f, Color.blue, 10f);

        GameObject tempPortal2 = (GameObject)Instantiate(prefabPortalExit, spawnPosition, Quaternion.LookRotation(normalRaycast));

        // Uses the same projection with the entry's forward, so the exit faces the same way on its
        // own surface; it is then lifted 3 units along that surface normal.
        wallRotation = tempPortal1.transform.forward - Vector3.Dot(tempPortal1.transform.forward, normalRaycast) * normalRaycast;
        tempPortal2.transform.rotation = Quaternion.LookRotation(wallRotation, normalRaycast);
        tempPortal2.transform.position = Vector3.MoveTowards(tempPortal2.transform.position, tempPortal2.transform.position + (normalRaycast * 3), 100);
        tempPortal2.transform.parent = this.transform;

        portalExitScript = tempPortal2.GetComponent<PortalExit>();

        portalExitScript.upVector = Vector3.up;
        portalExitScript.target = tempPortal1.transform;
        // Both targets are assigned before either Setup runs: the entry targets the player car and
        // the exit targets the entry's transform.
        portalExitScript.Setup ();
	
	
		portalEnterScript.Setup ();	

		if (InitializeTimeTrialMode.instance != null && InitializeTimeTrialMode.instance.enabled) {
            InitializeTimeTrialMode.instance.LookAtPortal();
        }
    }
	
	public void DeletePortal(){
		
		// Destroy takes effect at the end of the frame. After that the script fields compare equal
		// to null under Unity's object equality, which lets the Insert guards pass again.
		Destroy (portalEnterScript.gameObject);
		Destroy (portalExitScript.gameObject);

        if (InitializeTimeTrialMode.instance != null && InitializeTimeTrialMode.instance.enabled) {
            InitializeTimeTrialMode.instance.LookAtCone();
        }
    }
	
	/// <summary>
	/// Offsets the cone spawn point by random x and z in [-radius, radius]; radius 5 gives offsets
	/// between -5 and 5. When cone locators exist, the point goes through
	/// ConeLocator.GetPointOnMesh and is raised 0.075. With no spawn transform it starts at the
	/// origin.
	/// </summary>
	private Vector3 getRandomPointOnMap ()
    {
        Transform spawnPointTransform = null;
        float radius = 0;

        spawnPointTransform = session.coneSpawnPoint;
        radius = session.coneSpawnRadius;

        Vector3 spawnPosition = spawnPointTransform != null ? spawnPointTransform.position : Vector3.zero;
        Vector3 upVector = spawnPointTransform != null ? spawnPointTransform.up : Vector3.zero;

        spawnPosition.x += Random.Range(-radius, radius);
        spawnPosition.z += Random.Range(-radius, radius);


        if (ConeLocator.all.Count > 0)
        {
            bool rightPosition = ConeLocator.GetPointOnMesh(ref spawnPosition, ref upVector);                
            spawnPosition.y += 0.075f; // cone height divided by two
        }

        return spawnPosition;
    }
	
	public void OnTriggerEnter(Collider collision){
		// Case-insensitive name check; InsertPortal's own guard keeps an existing pair.
		if (!collision.name.ToLower().Equals ("carcolider")) return;
		
		InsertPortal();
	}
}
