/*
 * Entry portal, found lazily in the scene as a single instance. Setup gives its child camera a
 * 256×256 render texture and gives its child mesh a new unlit material showing the exit camera's
 * texture, so the exit's view appears only if PortalExit has already given its camera a texture,
 * as PortalExit.Setup does. Each frame it turns toward target unless wallVector fixes its facing.
 * When the session's own car enters, PortalExit teleports it and this portal is destroyed half a
 * second later.
 */
using UnityEngine;

public class PortalEnter : MonoBehaviour
{
    private static PortalEnter _instance;
    public static PortalEnter instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<PortalEnter>();
            return _instance;
        }
    }

    private MeshRenderer meshRenderer;
    private Camera cam;

    private GameSession session;

    public Transform target;
    public Vector3 groundVector = new Vector3(0, 1, 0);
    public Vector3 wallVector = new Vector3(0, 0, 0);

    // Use this for initialization
    void Awake()
    {
        // Children are found by name; Setup repeats these lookups, so it also works when called
        // before Awake.
        if (meshRenderer == null)
            meshRenderer = utiles.findChildByName<MeshRenderer>(transform, "HDrealtime", false);
        if (cam == null)
            cam = utiles.findChildByName<Camera>(transform, "Camera", false);
    }

    void Start()
    {
        session = GameSession.instance;
    }

    public void Setup()
    {
        if (meshRenderer == null)
            meshRenderer = utiles.findChildByName<MeshRenderer>(transform, "HDrealtime", false);
        if (cam == null)
            cam = utiles.findChildByName<Camera>(transform, "Camera", false);

        cam.targetTexture = new RenderTexture(256, 256, 16, RenderTextureFormat.ARGB32);
        cam.targetTexture.Create();

        meshRenderer.materials = new Material[]{
            new Material(Shader.Find ("Mobile/Unlit (Supports Lightmap)")){
                mainTexture = PortalExit.instance ? PortalExit.instance.cam.targetTexture : null,
            }
        };
    }

    // Update is called once per frame
    void Update()
    {
        if (target == null)
            return;

        // A non-zero wallVector sets the facing at once, without easing, and skips target
        // tracking.
        if (wallVector != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(-wallVector);
            return;
        }

        Vector3 vectorToTarget = transform.position - target.position;
        // Removes the part along groundVector (taken as unit length) so the portal turns only
        // about that axis; e.g. portal at the origin and target at (3,2,4) give (-3,0,-4), a
        // forward pointing away from the target.
        Vector3 groundVectorToTarget = vectorToTarget - Vector3.Dot(vectorToTarget, groundVector) * groundVector;
        Quaternion groundQuat = Quaternion.LookRotation(groundVectorToTarget, groundVector);

        // Moves a fraction deltaTime×10 of the way each frame, about 0.17 at 60 fps.
        transform.rotation = Quaternion.Slerp(transform.rotation, groundQuat, Time.deltaTime * 10f);       
    }

    public void OnTriggerEnter(Collider collision)
    {
        if (!collision.name.ToLower().Equals("carcolider"))
            return;

        CarControl car = utiles.GetComponetInParent<CarControl>(collision.transform);
        if (session.carControl != car)
            return;

        if (PortalExit.instance != null)
            PortalExit.instance.Teleport(utiles.GetComponetInParent<CarControl>(collision.transform));

        // Clearing target stops the turning during the half second before removal.
        target = null;
        Destroy(gameObject, .5f);
    }
}
