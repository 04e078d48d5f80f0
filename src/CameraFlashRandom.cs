/*
 * Randomly blinks a flare or light. When the scheduled time passes, it toggles the LensFlare if
 * one exists, and otherwise the object's light. A toggle to on schedules the next change OnStart
 * to OnStart+OnLength seconds ahead, and a toggle to off schedules it OffStart to
 * OffStart+OffLength seconds ahead.
 */
using System;
using UnityEngine;
 
public class CameraFlashRandom : MonoBehaviour{
 
	private float nextSoundChange;
	public float OffStart = 10.0f;
	public float OffLength = 10.0f;
	public float OnStart = 1.0f;
	public float OnLength = 1.0f;
 
	// Use this for initialization
	void Start ()
	{
	}
	 
	void Update ()
	{
		// nextSoundChange starts at 0, so the first frame toggles at once.
		if(Time.time > nextSoundChange)
        {
			LensFlare lensflare = GetComponent<LensFlare>();
			if(lensflare){
				lensflare.enabled = !lensflare.enabled;
			
	            if (lensflare.enabled)
	            {
	                nextSoundChange = Time.time + UnityEngine.Random.Range(this.OnStart, this.OnStart + this.OnLength);
	            }
	            else
	            {
	                nextSoundChange = Time.time + UnityEngine.Random.Range(this.OffStart, this.OffStart + this.OffLength);
	            }
			}
			else
			{
				gameObject.light.enabled = !gameObject.light.enabled;
			
	            if (gameObject.light.enabled)
	            {
	                nextSoundChange = Time.time + UnityEngine.Random.Range(this.OnStart, this.OnStart + this.OnLength);
	            }
	            else
	            {
	                nextSoundChange = Time.time + UnityEngine.Random.Range(this.OffStart, this.OffStart + this.OffLength);
	            }			
			}
        } 
	}
}
