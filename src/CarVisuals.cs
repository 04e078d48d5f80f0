using UnityEngine;

/// <summary>
/// The car's looks that follow its physics: wheel meshes turn with the steering and spin with
/// the speed, and skid smoke grows with wheel slip, scaled down with camera distance by CarLOD
/// (smokeFactor).
/// </summary>
public class CarVisuals : MonoBehaviour
{
    /// <summary>False in scenes with the "NoTyreBurst" parameter; set per round.</summary>
    public static bool tyreBurstable = true;

    public ParticleSystem skidSmoke;
    public float maxSkidEmission = 50f;

    internal float smokeFactor = 1f;

    CarControl control;
    float spin;

    void Start()
    {
        control = GetComponent<CarControl>();
    }

    void Update()
    {
        if (control == null)
        {
            return;
        }

        float speed = rigidbody != null ? Vector3.Dot(rigidbody.velocity, transform.forward) : 0f;
        // A wheel of radius r turns speed / (2 pi r) times per second.
        spin = Mathf.Repeat(spin + speed / (2f * Mathf.PI * 0.35f) * 360f * Time.deltaTime, 360f);
        float steer = control.steerInput * control.maxSteerAngle;
        turn(control.WheelFL, steer);
        turn(control.WheelFR, steer);
        turn(control.WheelRL, 0);
        turn(control.WheelRR, 0);

        if (skidSmoke != null)
        {
            float slip = Mathf.Abs(control.handbrakeInput) + Mathf.Abs(control.steerInput) * 0.5f;
            bool skidding = control.grounded && Mathf.Abs(speed) > 3f && slip > 0.3f;
            skidSmoke.emissionRate = skidding ? maxSkidEmission * slip * smokeFactor : 0f;
        }
    }

    void turn(CarWheel wheel, float steer)
    {
        if (wheel == null || wheel.wheelMesh == null)
        {
            return;
        }
        wheel.wheelMesh.localRotation = Quaternion.Euler(spin, steer, 0);
    }
}
