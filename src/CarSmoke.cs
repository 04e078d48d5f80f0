using UnityEngine;

/// <summary>
/// Coloured tyre smoke of the smoke button. While process is on and the car moves, the smoke
/// systems under the car emit (only while SmokeTrigger says the tyres slide, when it is there), their colour running through colors over cycleTime seconds.
/// </summary>
public class CarSmoke : MonoBehaviour
{
    public Color[] colors;
    public float cycleTime = 2f;
    public float minSpeed = 2f;

    internal bool process;

    ParticleSystem[] systems;
    float elapsed;

    void Start()
    {
        systems = GetComponentsInChildren<ParticleSystem>(true);
    }

    /// <summary>The colour at this point of the cycle, blended between neighbouring colours.</summary>
    internal Color CurrentColor()
    {
        if (colors == null || colors.Length == 0)
        {
            return Color.white;
        }
        float f = Mathf.Repeat(elapsed / Mathf.Max(0.01f, cycleTime), 1f) * colors.Length;
        int i = (int)f % colors.Length;
        return Color.Lerp(colors[i], colors[(i + 1) % colors.Length], f - (int)f);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        bool moving = rigidbody != null && rigidbody.velocity.magnitude > minSpeed;
        SmokeTrigger trigger = GetComponent<SmokeTrigger>();
        bool emit = process && moving && (trigger == null || trigger.isSmoking);
        if (systems == null)
        {
            return;
        }
        Color c = CurrentColor();
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].enableEmission = emit;
            if (emit)
            {
                systems[i].startColor = c;
            }
        }
    }
}
