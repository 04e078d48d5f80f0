/*
 * Each instance registers itself in a shared list kept sorted by sortOrder and defines a rectangle
 * around coneCenter from which a ground point is found by sphere casts along coneCenter's down
 * direction. The static GetPointOnMesh picks one locator, either the index stored in the Photon
 * room properties when the scene parameter UseOneLocator exists or a random one, and delegates to
 * its instance method, which retries random casts up to rayTestIteration times. The rectangle's
 * half-widths come from the local positions of two transforms, and OnDrawGizmos outlines it in the
 * editor.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ConeLocator : MonoBehaviour
{
    internal static List<ConeLocator> all = new List<ConeLocator>();
    public int sortOrder = 0;
    public Transform coneCenter;
    public Transform coneSpawnRadiusX;
    public Transform coneSpawnRadiusZ;

    void Awake()
    {
        all.Add(this);
        // Re-sorting on every add and remove keeps indices stable by sortOrder, so a room-stored
        // index picks the same locator on every client with the same set.
        all.Sort((x, y) => x.sortOrder.CompareTo(y.sortOrder));
    }
    void OnDestroy()
    {
        all.Remove(this);
        all.Sort((x, y) => x.sortOrder.CompareTo(y.sortOrder));
    }

    void Start()
    {
    }

    public int rayTestIteration = 100;

    public static bool GetPointOnMesh(ref Vector3 pointOnMesh, ref Vector3 pointOnMeshNormal)
    {
        int randomIandex = 0;
        if (SceneParameters.ParamExist("UseOneLocator"))
        {
            if (PhotonNetwork.room != null)
            {
                if (PhotonNetwork.room.customProperties.ContainsKey("ConeLocatorIndex"))
                {
                    // Index 0 is used when there is no room or no stored index.
                    randomIandex = (int)PhotonNetwork.room.customProperties["ConeLocatorIndex"];
                }
            }
        }
        else
        {
            // Integer Random.Range excludes the upper bound, giving 0 to Count-1; at least one
            // locator must be registered.
            randomIandex = UnityEngine.Random.Range(0, all.Count);
        }
        ConeLocator cl = all[randomIandex];
        return cl.getPointOnMesh(ref pointOnMesh, ref pointOnMeshNormal);
    }

    public bool getPointOnMesh(ref Vector3 pointOnMesh, ref Vector3 pointOnMeshNormal)
    {
        Vector3 rayOrigin = coneCenter.position;
        int I = 0;
        bool willBreakCondition = false;
        RaycastHit hit;
        do
        {
            rayOrigin = coneCenter.position;

            // Offsets are drawn independently within plus or minus the local x and z of the two
            // radius transforms.
            rayOrigin.x += UnityEngine.Random.Range(-coneSpawnRadiusX.localPosition.x, coneSpawnRadiusX.localPosition.x);
            rayOrigin.z += UnityEngine.Random.Range(-coneSpawnRadiusZ.localPosition.z, coneSpawnRadiusZ.localPosition.z);
            hit = new RaycastHit();
            Ray ray = new Ray(rayOrigin, coneCenter.TransformDirection(Vector3.down));

            int carSapwnAreaLayer = LayerMask.NameToLayer("carSpawnArea");
            int ingnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");

            // A 1-unit sphere cast ignoring the carSpawnArea and Ignore Raycast layers; a hit
            // counts only when it lands on the ground layer.
            Physics.SphereCast(ray, 1f, out hit, float.PositiveInfinity, ~((1 << carSapwnAreaLayer) | (1 << ingnoreRaycast)));
            if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer("ground"))
            {
                willBreakCondition = true;
            }
            I++;
        } while (I < rayTestIteration && !willBreakCondition);
        Debug.DrawRay(rayOrigin, coneCenter.TransformDirection(Vector3.down * Vector3.Distance(rayOrigin, hit.point)), Color.green, 5f, false);
        if (willBreakCondition)
        {
            pointOnMesh = hit.point;
            pointOnMeshNormal = hit.normal;
            Debug.DrawRay(pointOnMesh, pointOnMeshNormal, Color.black, 70);
            return true;
        }
        else
        {
            // When every attempt misses, the last ray origin and world up are returned along with
            // false.
            pointOnMesh = rayOrigin;
            pointOnMeshNormal = Vector3.up;
            Debug.LogError("Point on Mesh not found.");
            Debug.LogError("rayOrigin: " + rayOrigin);
            if (hit.collider != null)
            {
                Debug.LogError("hit.collider.gameObject: " + hit.collider.gameObject);
                Debug.LogError("hit.point: " + hit.point);
            }
            return false;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawRay(coneCenter.position, coneCenter.TransformDirection(Vector3.down));
        Vector3 sR = Vector3.right * coneSpawnRadiusX.localPosition.x;
        Vector3 rZ = Vector3.forward * coneSpawnRadiusZ.localPosition.z;
        Vector3 P1 = coneCenter.position - sR - rZ;
        Vector3 P2 = coneCenter.position - sR + rZ;
        Vector3 P3 = coneCenter.position + sR + rZ;
        Vector3 P4 = coneCenter.position + sR - rZ;
        Gizmos.color = Color.red;
        Gizmos.DrawLine(P1, P2);
        Gizmos.DrawLine(P2, P3);
        Gizmos.DrawLine(P3, P4);
        Gizmos.DrawLine(P4, P1);
    }
}
