using UnityEngine;

/// <summary>
/// Says when the car's tyres should smoke: while the handbrake is pulled or the car slides
/// sideways, on the ground and moving. CarSmoke emits the smoke button's smoke only then.
/// </summary>
public class SmokeTrigger : MonoBehaviour
{
    public float minSpeed = 3f;
    public float minSlideAngle = 10f;

    internal bool isSmoking;

    CarControl control;

    void Start()
    {
        control = GetComponent<CarControl>();
    }

    void Update()
    {
        if (control == null || rigidbody == null)
        {
            isSmoking = false;
            return;
        }
        Vector3 v = rigidbody.velocity;
        bool sliding = v.magnitude > minSpeed && Vector3.Angle(transform.forward, v) > minSlideAngle;
        isSmoking = control.grounded && (sliding || (control.handbrakeInput > 0 && v.magnitude > minSpeed));
    }
}
