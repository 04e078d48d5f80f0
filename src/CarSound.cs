using UnityEngine;

/// <summary>
/// Engine sound of a car: the engine RPM follows speed and throttle through a simple gearbox,
/// and the engine source's pitch and volume follow the RPM. NosOff plays the blow-off when a
/// boost ends.
/// </summary>
public class CarSound : MonoBehaviour
{
    public AudioSource engineAudio;
    public AudioSource nosAudio;
    public AudioClip nosOffClip;
    public float idleRPM = 800f;
    public float maxRPM = 7000f;
    /// <summary>Top speed of each gear in km/h.</summary>
    public float[] gearSpeeds = { 40f, 70f, 110f, 150f, 200f, 260f };

    internal float engineRPM;

    CarControl control;

    void Start()
    {
        control = GetComponent<CarControl>();
        if (engineAudio == null)
        {
            engineAudio = GetComponent<AudioSource>();
        }
    }

    void Update()
    {
        float kmh = rigidbody != null ? rigidbody.velocity.magnitude * 3.6f : 0f;
        float low = 0f;
        float ratio = 1f;
        for (int i = 0; i < gearSpeeds.Length; i++)
        {
            if (kmh <= gearSpeeds[i] || i == gearSpeeds.Length - 1)
            {
                ratio = Mathf.Clamp01((kmh - low) / (gearSpeeds[i] - low));
                break;
            }
            low = gearSpeeds[i];
        }
        float throttle = control != null ? control.motorInput : 0f;
        float target = Mathf.Lerp(idleRPM, maxRPM, Mathf.Max(ratio, throttle * 0.3f));
        engineRPM = Mathf.Lerp(engineRPM, target, Mathf.Clamp01(Time.deltaTime * 5f));

        if (engineAudio != null)
        {
            engineAudio.pitch = 0.5f + engineRPM / maxRPM;
            engineAudio.volume = Settings.SFXVolume * (0.4f + 0.6f * throttle);
        }
    }

    public void NosOff()
    {
        if (nosAudio == null)
        {
            return;
        }
        nosAudio.Stop();
        if (nosOffClip != null)
        {
            nosAudio.PlayOneShot(nosOffClip, Settings.SFXVolume);
        }
    }
}
