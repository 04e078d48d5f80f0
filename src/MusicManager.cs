/*
 * Plays randomly chosen menu, level or story tracks through this object's AudioSource. Awake adds
 * a source if none exists, sets the volume to 0.5 and calls Init after 0.1 seconds to start the
 * menu music. Play replaces the running playSchedule coroutine only when the type changes, and the
 * coroutine loads the next track once the current clip stops.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour {
	
	public enum MusicType{
		None,
		LevelMusic,
		MenuMusic,
		StoryMusic
	};

	private MusicType currentType = MusicType.None;
	
	public string[] menueMusics;
	public string[] levelMusics;
	public string[] storyMusic;
	
	public int currentClip;

	void Init()
	{
		Play(MusicType.MenuMusic);
	}
			
	void Awake() 
	{
		if(audio == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
		
		audio.volume = 0.5f;
		
		Invoke("Init", 0.1f);
	}
	
	IEnumerator playSchedule(MusicType type)
	{
		currentClip = 0;
		audio.Stop();
		
		switch(type)
		{
			case MusicType.LevelMusic:
			{
				if(levelMusics != null && levelMusics.Length > 0)
				{
					while(true)
					{
						// Each pick is independent, so the same track can play twice in a row.
						int random = Random.Range(0, levelMusics.Length);
						AudioClip clip = Resources.Load(levelMusics[random], typeof(AudioClip)) as AudioClip;
						// A path that loads nothing ends the schedule, and because currentType
						// keeps its value, Play with the same type will not restart it.
						if(clip == null) yield break;
						audio.clip = clip;
						audio.loop = false;
						audio.Play();
						while(audio.isPlaying)
						{
							// Playback is checked every 5 seconds, so up to 5 seconds of silence
							// can follow each track.
							yield return new WaitForSeconds(5);
						}
						
					}
				}
				
				
				
			}break;
			case MusicType.MenuMusic:
			{
				if(menueMusics != null && menueMusics.Length > 0)
				{
					while(true)
					{
						int random = Random.Range(0, menueMusics.Length);
						AudioClip clip = Resources.Load(menueMusics[random], typeof(AudioClip)) as AudioClip;
						if(clip == null) yield break;
						audio.clip = clip;
						audio.loop = false;
						audio.Play();
						while(audio.isPlaying)
						{
							yield return new WaitForSeconds(5);
						}
						
					}
				}
			}break;
			case MusicType.StoryMusic:
			{
				if(storyMusic != null && storyMusic.Length > 0)
				{
					while(true)
					{
						int random = Random.Range(0, storyMusic.Length);
						AudioClip clip = Resources.Load(storyMusic[random], typeof(AudioClip)) as AudioClip;
						if(clip == null) yield break;
						audio.clip = clip;
						audio.loop = false;
						audio.Play();
						while(audio.isPlaying)
						{
							yield return new WaitForSeconds(5);
						}
						
					}
				}
			}break;
		}
		
	}
	
	void Start () 
	{
	}
	
	public void Play(MusicType type)
	{	
		if(currentType == type)
			return;
		currentType = type;
		// StopCoroutine with a string stops only coroutines started with that string, as the next
		// line does.
		StopCoroutine("playSchedule");
		StartCoroutine("playSchedule", type);
	}
	
	void OnLevelWasLoaded()
	{
		// After a scene load, a clip that is set but stopped is played again.
		if(audio.clip != null && !audio.isPlaying)
		{
			audio.Play();
		}
	}
	
}
