using UnityEngine;

/// <summary>
/// The car radio of the race: plays a song from Resources (folder + name) on its source, at the
/// music volume.
/// </summary>
public class RadioChanger : MonoBehaviour
{
	public AudioSource source;
	public string folder = "Music/";

	public void LoadSong (string songName)
	{
		if (source == null)
			source = GetComponent<AudioSource>();
		AudioClip clip = Resources.Load<AudioClip>(folder + songName);
		if (source == null || clip == null)
		{
			Debug.LogError("Can not play song " + songName);
			return;
		}
		source.clip = clip;
		source.loop = true;
		source.volume = Settings.MusicVolume;
		source.Play();
	}
}
