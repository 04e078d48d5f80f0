/*
 * Acts as a supply pickup. On Start it reports its spawn position and item id to GameData. In
 * replays it scrubs its animation to the elapsed time pushed by SupplySpawnPoint. When a car
 * touches it during a replay, it simply deactivates. In live play a pickup by the local player is
 * recorded, and item 0 also shows the NOS effect. The owner then network-destroys the object, and
 * other clients move it far away.
 */
using UnityEngine;

public class SupplySupportItem : MonoBehaviour
{
    public int item;

    PhotonView photon;
    GameSession session;
    Animation anim;

    internal float elapsed;

    void Start()
    {
        session = GameSession.instance;

        if(photon == null)
        {
            photon = gameObject.GetComponent<PhotonView>();
        }

        GameData.ItemSpawnedAt(transform.position, item);

        anim = GetComponent<Animation>();

    }

    void Update()
    {
        if(!session.IsReplay) return;
        if(anim == null) return;
        if(!anim.isPlaying) anim.Play();
        // The clip time is overwritten every frame, so the pose follows replay time rather than
        // normal playback.
        anim[anim.clip.name].time = elapsed;
    }

    void OnDisable()
    {
        Debug.Log("OnDisable " + gameObject.name);
    }

    void OnDestroy()
    {
        Debug.Log("OnDestroy " + gameObject.name);
    }

    void OnCollisionEnter(Collision collision)
    {
        print("OnCollisionEnter  " + collision);
        CarControl player = collision.gameObject.GetComponent<CarControl>();
        if(player != null)
        {
            if(session.IsReplay)
            {
                gameObject.SetActive(false);
                return;
            }

            if(RelayGUIInput.instance != null)
            {
                // Only the local player's own car records the pickup and shows the effect.
                // Contacts by other cars fall through to removal.
                if(session.PlayerCar == player.gameObject)
                {
                    GameData.ItemCollectedAt(transform.position, item);
                    if(item == 0)
                    {
                        RelayGUIInput.instance.ShowAdd10NosEffect();
                    }
                }
 
            }

            if(photon == null)
            {
                photon = gameObject.GetComponent<PhotonView>();
            }
            photon.transform.parent = null;
            if(photon.isMine)
            {
                PhotonNetwork.Destroy(photon);
            }
            else
            {
                // A client that does not own the object leaves it in place in the scene but moves
                // it far out of reach.
                transform.position = new Vector3(9999f,99999f,99999f);
            }
        }
    }
}
