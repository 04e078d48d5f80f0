/*
 * Exit portal, found lazily as a single instance, whose camera view PortalEnter shows. Setup gives
 * the camera a 256×256 render texture and takes the portal's starting yaw. Each frame Update picks
 * a target: with a next cone in the session it orbits that cone and moves spawnPoint to the ground
 * below KeepInBounds; otherwise it turns to line up with the entry portal. Teleport places a car
 * at spawnPoint and destroys the portal.
 */
using UnityEngine;

public class PortalExit : MonoBehaviour
{
    private static PortalExit _instance;
    public static PortalExit instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<PortalExit>();
            return _instance;
        }
    }

    public Camera cam;
    public Transform spawnPoint;

    private GameSession session;

    public float orbitSpeed = 5;

    public bool doOrbit = false;

    private float distance = 20.0f;
    private float ySpeed = 250f;
    private float y = 0f;

    public Transform target;
    public Vector3 upVector = new Vector3(0, 1, 0);

    // Use this for initialization
    void Start()
    {
        session = GameSession.instance;
    }

    public void Setup()
    {
        cam.targetTexture = new RenderTexture(256, 256, 16, RenderTextureFormat.ARGB32);
        cam.targetTexture.Create();

        Vector3 angles = transform.eulerAngles;
        y = angles.y;
    }

    public void Teleport(CarControl car)
    {
        if (car == null)
            return;

        // Cars without a NetworkRigidbody are ignored, and the portal stays.
        NetworkRigidbody networkComp = car.gameObject.GetComponent<NetworkRigidbody>();
        if (networkComp == null)
            return;

        // In multiplayer only the owning client moves the car; offline every call does. Velocity
        // is halved in the same direction, e.g. 20 to 10.
        if (!NetworkLobby.IsMultiplayer() || networkComp.IsMine)
        {
            car.transform.position = spawnPoint.position;
            car.transform.rotation = spawnPoint.rotation;
            networkComp.rigidbody.velocity /= 2;
        }

        if (InitializeTimeTrialMode.instance != null && InitializeTimeTrialMode.instance.enabled)
            InitializeTimeTrialMode.instance.LookAtCone();
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (session.nextCone != null)
        {
            target = session.nextCone.transform;
            upVector = session.nextCone.transform.up;
            doOrbit = true;
        }
        else
        {
            if (PortalEnter.instance != null)
                target = PortalEnter.instance.transform;
            doOrbit = false;
        }

        if (target == null)
            return;

        if (doOrbit)
        {
            // The orbit angle follows the entry portal's yaw when there is one; otherwise it keeps
            // the value from Setup.
            if (PortalEnter.instance != null)
                y = PortalEnter.instance.transform.rotation.eulerAngles.y;
            Quaternion rotation = Quaternion.AngleAxis(y, upVector);
            // The offset (0, 3, -20) is turned by y about upVector; with y = 0, world up and a
            // cone at (10,0,10), the portal sits at (10,3,-10).
            Vector3 direction = rotation * new Vector3(0.0f, 3f, -distance) + target.position;

            Vector3 vectorToTarget = target.position - direction;
            Vector3 groundVectorToTarget = vectorToTarget - Vector3.Dot(vectorToTarget, upVector) * upVector;
            Quaternion groundQuat = Quaternion.LookRotation(groundVectorToTarget, upVector);

            // Eases faster than in face mode, deltaTime×30 per frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, groundQuat, Time.deltaTime * 30f);
            transform.position = direction;

            KeepInBounds.AvoidObst(transform.position, target.position);

            int layerMask = 4472832;
            RaycastHit rhit;
            // Zero-radius cast from 3 units above KeepInBounds along its up, straight down for up
            // to 10 units; on a hit spawnPoint moves there and keeps its rotation, and on a miss
            // it stays where it was.
            if (Physics.SphereCast(KeepInBounds.Instance.transform.position + KeepInBounds.Instance.transform.up * 3f, 0, -Vector3.up, out rhit, 10f, layerMask))
            {
                spawnPoint.position = rhit.point;
            }
        }
        else
        {
            // Face mode lines up with the entry portal's forward flattened onto the plane of
            // upVector, rather than looking at the portal.
            Vector3 vectorToTarget = target.forward;
            Vector3 groundVectorToTarget = vectorToTarget - Vector3.Dot(vectorToTarget, upVector) * upVector;
            Quaternion groundQuat = Quaternion.LookRotation(groundVectorToTarget, upVector);

            transform.rotation = Quaternion.Slerp(transform.rotation, groundQuat, Time.deltaTime * 10f);
        }
    }
}
