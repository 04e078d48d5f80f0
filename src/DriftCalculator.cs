using UnityEngine;

/// <summary>
/// Times the current drift: while the grounded car slides sideways (its velocity more than
/// minAngle degrees off its heading) above minSpeed, skidTime grows. A drift survives short
/// straight moments (graceTime); after that skidTime drops back to 0.
/// </summary>
public class DriftCalculator : MonoBehaviour
{
    public float minAngle = 15f;
    public float minSpeed = 5f;
    public float graceTime = 0.5f;

    internal float skidTime;
    /// <summary>Signed slide angle in degrees, positive when sliding to the right.</summary>
    internal float driftAngle;

    CarControl control;
    float straightTime;

    void Start()
    {
        control = GetComponent<CarControl>();
    }

    void Update()
    {
        if (rigidbody == null)
        {
            return;
        }

        Vector3 v = rigidbody.velocity;
        v.y = 0;
        driftAngle = 0;
        if (v.magnitude > 0.5f)
        {
            Vector3 f = transform.forward;
            f.y = 0;
            driftAngle = Vector3.Angle(f, v) * Mathf.Sign(Vector3.Dot(transform.right, v));
        }

        bool grounded = control == null || control.grounded;
        if (grounded && v.magnitude > minSpeed && Mathf.Abs(driftAngle) > minAngle && Mathf.Abs(driftAngle) < 120f)
        {
            skidTime += Time.deltaTime;
            straightTime = 0;
        }
        else if (skidTime > 0)
        {
            straightTime += Time.deltaTime;
            if (straightTime > graceTime)
            {
                skidTime = 0;
            }
        }
    }
}
