using UnityEngine;

public enum AudioTypeJava
{
	Music,
	SoundEffect
}

/// <summary>
/// The volume for sound played by the Android side (music and effects played outside Unity's
/// audio), which reads it from here.
/// </summary>
public class ControlAudioVolumeJava : MonoBehaviour
{
	public AudioTypeJava audioType = AudioTypeJava.Music;

	public float volume = 1f;

	void Start()
	{
		SetVolume(audioType == AudioTypeJava.Music ? Settings.MusicVolume : Settings.SFXVolume);
	}

	public void SetVolume(float value)
	{
		volume = Mathf.Clamp01(value);
	}
}
