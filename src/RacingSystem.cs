using UnityEngine;

/// <summary>
/// Scene-wide race readings: carSpeed is the player's car speed in km/h (CarMotionBlur blurs by
/// it).
/// </summary>
public class RacingSystem : MonoBehaviour
{
    internal float carSpeed;

    void Update()
    {
        GameSession session = GameSession.instance;
        GameObject car = session != null ? session.PlayerCar : null;
        carSpeed = car != null && car.rigidbody != null ? car.rigidbody.velocity.magnitude * 3.6f : 0f;
    }
}
