using UnityEngine;

/// <summary>
/// The police car's siren: toggled on, its sound loops and its lights flash in turn every
/// flashTime seconds; toggled off, both stop.
/// </summary>
public class PoliceSiren : MonoBehaviour
{
    public AudioSource sirenAudio;
    public Light[] lights;
    public float flashTime = 0.25f;

    internal bool isOn;

    float elapsed;

    public void Toggle()
    {
        isOn = !isOn;
        if (sirenAudio != null)
        {
            if (isOn)
            {
                sirenAudio.loop = true;
                sirenAudio.volume = Settings.SFXVolume;
                sirenAudio.Play();
            }
            else
            {
                sirenAudio.Stop();
            }
        }
        if (!isOn)
        {
            setLights(-1);
        }
    }

    void Update()
    {
        if (!isOn || lights == null || lights.Length == 0)
        {
            return;
        }
        elapsed += Time.deltaTime;
        setLights((int)(elapsed / flashTime) % lights.Length);
    }

    void setLights(int lit)
    {
        if (lights == null)
        {
            return;
        }
        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i] != null)
            {
                lights[i].enabled = i == lit;
            }
        }
    }
}
