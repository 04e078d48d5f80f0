using UnityEngine;

/// <summary>
/// Extra gravity on the player's car while it is in the air, so jumps land sooner and the car
/// comes back onto its wheels.
/// </summary>
public class GravityPull : MonoBehaviour
{
    public float extraGravity = 9.81f;

    CarControl control;

    void Start()
    {
        control = GetComponent<CarControl>();
    }

    void FixedUpdate()
    {
        if (control == null || rigidbody == null || control.grounded || rigidbody.isKinematic)
        {
            return;
        }
        rigidbody.AddForce(Vector3.down * extraGravity, ForceMode.Acceleration);
    }
}
