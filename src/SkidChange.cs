using UnityEngine;

/// <summary>
/// Grass under the car (GrassTrigger sets OnGrass): the car is slowed by grassDrag and its tyres
/// grip less, and both come back on leaving the grass.
/// </summary>
public class SkidChange : MonoBehaviour
{
    public float grassDrag = 0.5f;
    public float grassGrip = 0.6f;

    bool onGrass;
    float baseDrag;

    public bool OnGrass
    {
        get { return onGrass; }
        set
        {
            if (onGrass == value)
            {
                return;
            }
            onGrass = value;
            apply();
        }
    }

    void Awake()
    {
        baseDrag = rigidbody != null ? rigidbody.drag : 0f;
    }

    void apply()
    {
        if (rigidbody != null)
        {
            rigidbody.drag = onGrass ? baseDrag + grassDrag : baseDrag;
        }
        CarWheel[] wheels = GetComponentsInChildren<CarWheel>();
        for (int i = 0; i < wheels.Length; i++)
        {
            WheelCollider wc = wheels[i].getWheelCollider();
            if (wc == null)
            {
                continue;
            }
            WheelFrictionCurve side = wc.sidewaysFriction;
            side.stiffness = onGrass ? grassGrip : 1f;
            wc.sidewaysFriction = side;
        }
    }
}
