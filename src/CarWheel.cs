using UnityEngine;

/// <summary>
/// One wheel of a car: its WheelCollider, its health (tyre spikes wear it down; at zero the tyre is
/// burst) and what it touched on the last physics step.
/// </summary>
public class CarWheel : MonoBehaviour
{
    public float health = 1000f;
    /// <summary>The visible wheel, turned and spun by CarVisuals.</summary>
    public Transform wheelMesh;

    internal bool onGround;
    internal string hitMaterial;

    WheelCollider wheelCollider;

    public WheelCollider getWheelCollider()
    {
        if (wheelCollider == null)
        {
            wheelCollider = GetComponent<WheelCollider>();
        }
        return wheelCollider;
    }

    /// <summary>A burst tyre only counts where the scene allows tyre bursts.</summary>
    public bool IsBurst
    {
        get { return CarVisuals.tyreBurstable && health <= 0f; }
    }

    /// <summary>
    /// Drives the collider with the car's inputs and reads back ground contact. A burst tyre
    /// keeps a quarter of its grip.
    /// </summary>
    internal void Apply(float steerAngle, float motorTorque, float brakeTorque)
    {
        WheelCollider wc = getWheelCollider();
        if (wc == null)
        {
            onGround = false;
            hitMaterial = null;
            return;
        }

        float grip = IsBurst ? 0.25f : 1f;
        wc.steerAngle = steerAngle;
        wc.motorTorque = motorTorque * grip;
        wc.brakeTorque = brakeTorque;

        WheelHit hit;
        onGround = wc.GetGroundHit(out hit);
        hitMaterial = null;
        if (onGround && hit.collider != null)
        {
            hitMaterial = hit.collider.sharedMaterial != null ? hit.collider.sharedMaterial.name : "Default";
        }
    }
}
