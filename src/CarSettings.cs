using UnityEngine;

/// <summary>
/// Per-car handling aids. With stability on, the car's spin about its vertical axis is damped by
/// stabilityStrength (0..1), as set from the controls screen through RelayGUIInput.
/// </summary>
public class CarSettings : MonoBehaviour
{
    public bool stabilityControl;
    [Range(0, 1)]
    public float stabilityStrength = 1f;

    void FixedUpdate()
    {
        if (!stabilityControl || rigidbody == null)
        {
            return;
        }
        Vector3 local = transform.InverseTransformDirection(rigidbody.angularVelocity);
        local.y *= 1f - Mathf.Clamp01(stabilityStrength) * 0.5f * Time.fixedDeltaTime * 10f;
        rigidbody.angularVelocity = transform.TransformDirection(local);
    }
}
