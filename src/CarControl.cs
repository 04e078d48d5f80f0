using UnityEngine;

/// <summary>
/// Drives a car from its four inputs (steer -1..1, motor, brake, handbrake 0..1), which come from
/// RelayGUIInput, the AI, the network or a replay. Each physics step it passes them to the wheels,
/// reads back which wheels touch the ground and on what, and applies the dunes' drag.
/// </summary>
public class CarControl : MonoBehaviour
{
    public CarWheel WheelFL;
    public CarWheel WheelFR;
    public CarWheel WheelRL;
    public CarWheel WheelRR;
    public Transform CenterOfMass;

    public float maxSteerAngle = 35f;
    public float motorTorque = 1500f;
    public float brakeTorque = 3000f;
    public float handbrakeTorque = 5000f;

    public float steerInput;
    public float motorInput;
    public float brakeInput;
    public float handbrakeInput;

    public bool lightsOn;
    public bool honkHorn;
    public bool flagOut;

    /// <summary>Set by the dune triggers: a force against the car's motion while climbing.</summary>
    internal float DunesDrag;

    internal bool grounded;
    internal bool wheelFlOnGround;
    internal bool wheelFrOnGround;
    internal bool wheelRlOnGround;
    internal bool wheelRrOnGround;
    /// <summary>Material each wheel stands on (FL, FR, RL, RR), null in the air.</summary>
    internal string[] wheelsHitMaterial = new string[4];

    void Awake()
    {
        findWheels();
    }

    /// <summary>
    /// Wheels not wired in the inspector are taken from the children in FL, FR, RL, RR order.
    /// </summary>
    void findWheels()
    {
        CarWheel[] wheels = GetComponentsInChildren<CarWheel>(true);
        if (WheelFL == null && wheels.Length > 0) WheelFL = wheels[0];
        if (WheelFR == null && wheels.Length > 1) WheelFR = wheels[1];
        if (WheelRL == null && wheels.Length > 2) WheelRL = wheels[2];
        if (WheelRR == null && wheels.Length > 3) WheelRR = wheels[3];
    }

    void Start()
    {
        findWheels();
        FixCenterOfMass();
    }

    /// <summary>
    /// Moves the rigidbody's centre of mass to the CenterOfMass marker (CarAntiRollBar2 moves the
    /// marker and calls this).
    /// </summary>
    public void FixCenterOfMass()
    {
        if (CenterOfMass != null && rigidbody != null)
        {
            rigidbody.centerOfMass = transform.InverseTransformPoint(CenterOfMass.position);
        }
    }

    public void ResetInputs()
    {
        steerInput = 0;
        motorInput = 0;
        brakeInput = 0;
        handbrakeInput = 0;
        honkHorn = false;
        DunesDrag = 0;
    }

    void FixedUpdate()
    {
        steerInput = Mathf.Clamp(steerInput, -1f, 1f);
        motorInput = Mathf.Clamp01(motorInput);
        brakeInput = Mathf.Clamp01(brakeInput);
        handbrakeInput = Mathf.Clamp01(handbrakeInput);

        float steer = steerInput * maxSteerAngle;
        float motor = motorInput * motorTorque;
        float brake = brakeInput * brakeTorque;
        // Braking while (almost) stopped or rolling back drives the car backwards.
        if (brakeInput > 0 && motorInput <= 0 && rigidbody != null
            && Vector3.Dot(rigidbody.velocity, transform.forward) < 1f)
        {
            motor = -brakeInput * motorTorque * 0.5f;
            brake = 0;
        }
        float rearBrake = brake + handbrakeInput * handbrakeTorque;

        wheelFlOnGround = drive(WheelFL, steer, motor, brake, 0);
        wheelFrOnGround = drive(WheelFR, steer, motor, brake, 1);
        wheelRlOnGround = drive(WheelRL, 0, motor, rearBrake, 2);
        wheelRrOnGround = drive(WheelRR, 0, motor, rearBrake, 3);
        grounded = wheelFlOnGround || wheelFrOnGround || wheelRlOnGround || wheelRrOnGround;

        if (DunesDrag > 0 && rigidbody != null)
        {
            rigidbody.AddForce(-rigidbody.velocity.normalized * DunesDrag, ForceMode.Acceleration);
        }
    }

    bool drive(CarWheel wheel, float steer, float motor, float brake, int index)
    {
        if (wheel == null)
        {
            wheelsHitMaterial[index] = null;
            return false;
        }
        wheel.Apply(steer, motor, brake);
        wheelsHitMaterial[index] = wheel.hitMaterial;
        return wheel.onGround;
    }
}
