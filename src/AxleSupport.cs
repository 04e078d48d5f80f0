using UnityEngine;

/// <summary>
/// The axle tool of the cars that have one: each toggle raises or lowers the car's body on its
/// axles (by raiseHeight), moving smoothly to the new height.
/// </summary>
public class AxleSupport : MonoBehaviour
{
    public Transform body;
    public float raiseHeight = 0.3f;
    public float speed = 1f;

    internal bool raised;

    float baseY;

    void Start()
    {
        if (body != null)
        {
            baseY = body.localPosition.y;
        }
    }

    public void Toggle()
    {
        raised = !raised;
    }

    void Update()
    {
        if (body == null)
        {
            return;
        }
        Vector3 p = body.localPosition;
        p.y = Mathf.MoveTowards(p.y, raised ? baseY + raiseHeight : baseY, speed * Time.deltaTime);
        body.localPosition = p;
    }
}
