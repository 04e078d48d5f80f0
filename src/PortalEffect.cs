/*
 * Turns the effect object on when the session's own car enters this trigger; colliders not named
 * carcolider, in any letter case, and other cars are ignored.
 */
using UnityEngine;

public class PortalEffect : MonoBehaviour
{
    public GameObject effect;
    private GameSession session;

    // Use this for initialization
    void Start()
    {
        session = GameSession.instance;
    }

    public void OnTriggerEnter(Collider collision)
    {
        if (!collision.name.ToLower().Equals("carcolider"))
            return;

        CarControl car = utiles.GetComponetInParent<CarControl>(collision.transform);
        if (session.carControl != car)
            return;

        if (effect != null)
            effect.SetActive(true);
    }
}
