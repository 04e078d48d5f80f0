using UnityEngine;

/// <summary>
/// Sets the volume of the object's AudioSource from the settings of its kind (music or sound
/// effects) at start, and again whenever the settings screen changes it (SetVolume).
/// </summary>
public class ControlAudioVolume : MonoBehaviour
{
	public enum AudioType
	{
		Music,
		SoundEffect
	}

	public AudioType audioType = AudioType.SoundEffect;

	/// <summary>
	/// The source's own loudness at full volume.
	/// </summary>
	public float baseVolume = 1f;

	void Start()
	{
		SetVolume(audioType == AudioType.Music ? Settings.MusicVolume : Settings.SFXVolume);
	}

	public void SetVolume(float volume)
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
			source.volume = Mathf.Clamp01(volume) * baseVolume;
	}
}
