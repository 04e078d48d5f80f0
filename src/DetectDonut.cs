using UnityEngine;

/// <summary>
/// Counts donuts: full turns the player's car makes while sliding. angle is the car's signed
/// slide angle (DriftCam swings the camera by it); each 360 degrees turned during one slide
/// adds to totalRotation and tells the session.
/// </summary>
public class DetectDonut : MonoBehaviour
{
    public float minSlideAngle = 30f;
    public float minSpeed = 2f;

    internal float angle;
    internal int totalRotation;

    float turned;
    float lastYaw;
    GameSession session;

    void Start()
    {
        session = GameSession.instance;
        lastYaw = transform.eulerAngles.y;
    }

    void Update()
    {
        float yaw = transform.eulerAngles.y;
        float delta = Mathf.DeltaAngle(lastYaw, yaw);
        lastYaw = yaw;

        if (rigidbody == null)
        {
            return;
        }
        Vector3 v = rigidbody.velocity;
        v.y = 0;
        angle = 0;
        if (v.magnitude > minSpeed)
        {
            Vector3 f = transform.forward;
            f.y = 0;
            angle = Vector3.Angle(f, v) * Mathf.Sign(Vector3.Dot(transform.right, v));
        }

        if (Mathf.Abs(angle) < minSlideAngle)
        {
            turned = 0;
            return;
        }

        turned += delta;
        if (Mathf.Abs(turned) >= 360f)
        {
            turned -= 360f * Mathf.Sign(turned);
            totalRotation++;
            if (session != null && session.PlayerCar == gameObject)
            {
                session.didDonut();
            }
        }
    }
}
