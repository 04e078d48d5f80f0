using UnityEngine;

/// <summary>
/// The on-screen steering wheel of the "Steering" control type. Dragging turns it up to maxAngle
/// either way; released, it springs back to the centre. steer is the turn as -1..1.
/// </summary>
public class WheelCtrl : MonoBehaviour
{
    public float maxAngle = 135f;
    public float returnSpeed = 360f;
    public float degreesPerPixel = 0.5f;

    internal float steer;

    static WheelCtrl _instance;
    float angle;
    bool pressed;

    public static WheelCtrl instance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType(typeof(WheelCtrl)) as WheelCtrl;
        }
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    void OnPress(bool isPressed)
    {
        pressed = isPressed;
    }

    void OnDrag(Vector2 delta)
    {
        // Dragging right turns the wheel clockwise (steer right).
        angle = Mathf.Clamp(angle + delta.x * degreesPerPixel, -maxAngle, maxAngle);
    }

    void Update()
    {
        if (!pressed)
        {
            angle = Mathf.MoveTowards(angle, 0f, returnSpeed * Time.deltaTime);
        }
        steer = angle / maxAngle;
        transform.localRotation = Quaternion.Euler(0, 0, -angle);
    }
}
