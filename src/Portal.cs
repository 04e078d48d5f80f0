/*
 * Hands the car owning any collider named carcolider, in any letter case, to PortalManager for
 * teleporting when it enters this trigger, if a PortalManager exists.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    public void OnTriggerEnter(Collider collision)
    {
        if (!collision.name.ToLower().Equals("carcolider"))
            return;

        if (PortalManager.instance != null)
            PortalManager.instance.TeleportCar(utiles.GetComponetInParent<CarControl>(collision.transform));
    }
}
