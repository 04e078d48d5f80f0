using UnityEngine;

/// <summary>
/// Boost physics of a car. The session sends "applyBoost" while NOS burns (extra forward push and
/// raised top speed) and "ChangeState" when it ends: PHYSICS_BRAKE holds the car back for a moment
/// after the boost, PHYSICS_NORMAL returns to plain driving.
/// </summary>
public class CarPhysicsController : MonoBehaviour
{
    public enum CarPhysicsState
    {
        PHYSICS_NORMAL,
        PHYSICS_BOOST,
        PHYSICS_BRAKE
    }

    public float boostAcceleration = 12f;
    public float brakeDeceleration = 4f;
    /// <summary>Speed (m/s) a full launch gives; full after maxLaunchCharge seconds held.</summary>
    public float launchSpeed = 15f;
    public float maxLaunchCharge = 2f;

    bool launching;
    float launchCharge;

    internal CarPhysicsState state = CarPhysicsState.PHYSICS_NORMAL;

    public void ChangeState(CarPhysicsState newState)
    {
        state = newState;
    }

    public void applyBoost(bool flag)
    {
        if (flag)
        {
            state = CarPhysicsState.PHYSICS_BOOST;
        }
        else if (state == CarPhysicsState.PHYSICS_BOOST)
        {
            state = CarPhysicsState.PHYSICS_NORMAL;
        }
    }

    /// <summary>
    /// Pressed: the car is held and the charge builds. Released: the car gets the charged speed.
    /// </summary>
    public void Launch(bool pressed, bool push)
    {
        if (pressed)
        {
            launching = true;
            launchCharge = 0;
            return;
        }
        if (launching && push && rigidbody != null)
        {
            float k = Mathf.Clamp01(launchCharge / maxLaunchCharge);
            rigidbody.AddForce(transform.forward * launchSpeed * k, ForceMode.VelocityChange);
        }
        launching = false;
    }

    void FixedUpdate()
    {
        if (rigidbody == null)
        {
            return;
        }
        if (launching)
        {
            launchCharge += Time.fixedDeltaTime;
            rigidbody.velocity = Vector3.zero;
        }
        if (state == CarPhysicsState.PHYSICS_BOOST)
        {
            rigidbody.AddForce(transform.forward * boostAcceleration, ForceMode.Acceleration);
        }
        else if (state == CarPhysicsState.PHYSICS_BRAKE && rigidbody.velocity.sqrMagnitude > 1f)
        {
            rigidbody.AddForce(-rigidbody.velocity.normalized * brakeDeceleration, ForceMode.Acceleration);
        }
    }
}
