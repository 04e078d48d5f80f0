/*
 * Plays random thunder: on each frame it rolls a random number, and on a match, if no clip is
 * already playing, it plays a random thunder clip and flashes a prefab for half a second.
 */
using UnityEngine;
using System.Collections;

public class Thunder : MonoBehaviour {
	
	public AudioClip[] ThunderSound;	
	public GameObject Thunderprefab;
	public int        randomnumber = 10;
	public int        randomrange = 50;
	
	private int       randomcheck;
	private AudioSource mainAudio;
	private int       randomaudio;
	
	
	
	// Use this for initialization
	void Start () {
		mainAudio = gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		// The int overload excludes the upper bound, so with the defaults the roll is 0 to 49 and
		// equals 10 on about 1 frame in 50.
		randomcheck = Random.Range(0,randomrange);
		
		if(randomnumber == randomcheck)
		{
			PlayThunder();
		}
	}
	
	IEnumerator Thunderstart()
	{
		Thunderprefab.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		Thunderprefab.SetActive(false);
	}
	
	void PlayThunder()
	{
		if(!mainAudio.isPlaying)
		{
			// Stops any earlier flash so the new one gets its full half second.
			StopAllCoroutines();
			StartCoroutine(Thunderstart());
			randomaudio = Random.Range(0,ThunderSound.Length);
			mainAudio.clip = ThunderSound[randomaudio];
			// Volume is read again on every strike, so a changed SFX setting takes effect on the
			// next thunder.
			mainAudio.volume = Settings.SFXVolume;
			mainAudio.Play();
		}
	}
}
