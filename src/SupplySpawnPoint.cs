/*
 * Keeps every live spawn point in a static list and spawns one supply object per point from a
 * Resources prefab path. In replays the object is created locally, and SetElapsed and Update
 * toggle its visibility against destroyAfter. In live play it is created over Photon and,
 * optionally, network-destroyed after destroyAfter seconds. Later Spawn calls reuse the same
 * object, resetting its pose and velocity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SupplySpawnPoint : MonoBehaviour
{
    public string prefab;
    /// <summary>
    /// -1 turns timed removal off. Any other value is a lifetime in seconds.
    /// </summary>
    public int destroyAfter = -1;

    internal static List<SupplySpawnPoint> all = new List<SupplySpawnPoint>();

    void Awake()
    {
        all.Add(this);
    }

    void OnDestroy()
    {
        all.Remove(this);
    }

    GameSession session;
    GameObject created;
    SupplySupportItem[] createdItems;
    float elapsed;

    void Start()
    {
        session = GameSession.instance;
    }

    /// <summary>
    /// When reusing the object, forward decides whether it ends up active. On first creation the
    /// flag is not used.
    /// </summary>
    public void Spawn(bool forward)
    {
        if(created != null)
        {
            elapsed = 0;
            created.transform.position = transform.position;
            created.transform.rotation = transform.rotation;
            if(created.rigidbody != null)
            {
                created.rigidbody.velocity = Vector3.zero;
                created.rigidbody.angularVelocity = Vector3.zero;
            }
            created.SetActive(forward);
            return;
        }

        if(session.IsReplay)
        {
            var p = Resources.Load<GameObject>(prefab);
            created = Instantiate(p, transform.position, transform.rotation) as GameObject;
            // createdItems is filled only on this replay path, so SetElapsed requires a replay
            // spawn.
            createdItems = utiles.getAllComponents<SupplySupportItem>(created);
        }
        else
        {
            created = PhotonNetwork.Instantiate(prefab, transform.position, transform.rotation, 0);
            if(destroyAfter != -1)
            {
                StartCoroutine(dodestroy(destroyAfter));
            }
        }
    }

    IEnumerator dodestroy(int delay)
    {
        yield return new WaitForSeconds(delay);
        PhotonNetwork.Destroy(created);
    }

    internal void SetElapsed(float t)
    {
        elapsed = t;
        for(int i = 0; i < createdItems.Length; i++)
            createdItems[i].elapsed = t;
    }

    void Update()
    {
        // In replays, elapsed at or past destroyAfter hides the object, and a value between zero
        // and destroyAfter shows it again. With destroyAfter 5, an elapsed of 6 hides it, 3 shows
        // it, and 0 leaves it unchanged.
        if(created != null && session.IsReplay && destroyAfter != -1)
        {
            if(elapsed >= destroyAfter && created.activeSelf)
            {
                created.SetActive(false);

            }
            else if(elapsed > 0 && elapsed < destroyAfter && !created.activeSelf)
            {
                created.SetActive(true);

            }
        }
    }
}
