/*
 * Keeps a looping horn sound playing for as long as the sibling CarControl's honkHorn flag is set,
 * and stops it once the flag clears.
 */
using UnityEngine;
using UnitySteer;

public class Horn : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
		if (carControl == null)
			carControl = GetComponent<CarControl>();
		if(aSource == null)
			aSource = utiles.findChildByName<AudioSource>(transform, "Horn",false);
		if(aSource != null){
			aSource.Stop();
			// Looping lets a held honk sound continuously.
			aSource.loop = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (carControl == null || aSource == null)
			return;
		
		if (carControl.honkHorn == true)
		{
			// Checking isPlaying keeps the clip from restarting every frame.
			if (aSource.isPlaying == false)
			{
				aSource.Play();
			}
		}
		else if (aSource.isPlaying == true)
		{
			aSource.Stop();
		}
	}
	
	CarControl carControl;
	public AudioSource aSource;
}
