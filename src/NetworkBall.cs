using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The football. It registers with the session so its pose is recorded, remembers which cars hit
/// it last (for the goal) and shows its speed on its "SpeedLabel" child.
/// </summary>
public class NetworkBall : Photon.MonoBehaviour
{
    public static NetworkBall MyBall;

    /// <summary>Cars that touched the ball, the latest last.</summary>
    public static List<NetworkRigidbody> hits = new List<NetworkRigidbody>();
    public int maxHits = 3;

    UILabel speedLabel;

    void Awake()
    {
        MyBall = this;
        speedLabel = utiles.findChildByName<UILabel>(transform, "SpeedLabel", false);
    }

    void Start()
    {
        GameSession session = GameSession.instance;
        if (session != null)
        {
            session.myBall = this;
            if (!session.allBalls.Contains(this))
            {
                session.allBalls.Add(this);
            }
        }
    }

    void OnDestroy()
    {
        if (MyBall == this)
        {
            MyBall = null;
        }
        if (GameSession.instance != null)
        {
            GameSession.instance.allBalls.Remove(this);
            if (GameSession.instance.myBall == this)
            {
                GameSession.instance.myBall = null;
            }
        }
    }

    public static void ClearHits()
    {
        hits.Clear();
    }

    /// <summary>The car that touched the ball last, or null.</summary>
    public static NetworkRigidbody LastHit
    {
        get { return hits.Count > 0 ? hits[hits.Count - 1] : null; }
    }

    void OnCollisionEnter(Collision collision)
    {
        NetworkRigidbody car = utiles.GetComponetInParent<NetworkRigidbody>(collision.transform);
        if (car == null)
        {
            return;
        }
        hits.Remove(car);
        hits.Add(car);
        if (hits.Count > maxHits)
        {
            hits.RemoveAt(0);
        }
        ShowLabel((int)rigidbody.velocity.magnitude);
    }

    public void ShowLabel(int speed)
    {
        if (speedLabel != null)
        {
            speedLabel.text = speed.ToString();
        }
    }
}
