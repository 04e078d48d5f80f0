/*
 * Drives a car's turbo sound, effect object and exhaust heat. Start finds the child AudioSource
 * named "Audio" and the CarControl, and raises TurboVelocity by the scene's TurboSpeed. Throttle
 * arms the turbo. Releasing it above TurboVelocity + 5 plays a blow-off through Turbokit, and
 * releasing it near standstill starts the TurboRev coroutine, which raises the pitch. Heat decays
 * every frame and is written to the exhaust material at a throttled rate.
 */
using UnityEngine;
using System.Collections;

public class Turbo : MonoBehaviour {
	
	private CarControl control;
	public AudioClip Turbosound;
	private AudioSource mainAudio;
	private float checkInput;
	private bool playTurbo;
	private float velocity;
	public int TurboVelocity = 15;
	public Transform Turboeffect;
	public float turboPitch = 1.0f;
	public float maxturboPitch = 1.1f;
	private float ExhaustTempreture = 0.0f;
	public MeshRenderer ExhaustHeatMesh;
	public float HeatIncrement = 0.5f;
	public float MaxHeat = 5.0f;
	public float CoolDownTime = 0.1f;
	
	private float lastMeshUpdateTime;
	
	void Start (){
		mainAudio = utiles.findChildByName<AudioSource>(gameObject, "Audio");
		control = gameObject.GetComponent<CarControl>();
		int adon = SceneParameters.Instance.TurboSpeed;
		TurboVelocity += adon;
	}
	
	void Update () {
		if (ExhaustTempreture > 0.0f)
		{
			// Cools at 0.1 per second, so a MaxHeat of 5 takes 50 s to fade.
			ExhaustTempreture -= Time.deltaTime * 0.1f;
		}
		if(mainAudio.pitch > turboPitch){
			mainAudio.pitch -= Time.deltaTime * 0.018f;
		}
		
		if(Turboeffect){
			// checkInput and velocity still hold last frame's values here, because they are
			// refreshed below. With TurboVelocity 15, a speed of 10 switches the effect off.
			if(velocity < TurboVelocity && velocity > 0.2)
				TurboOFF();
			
			else if (checkInput == 0 && velocity < 0.1)
				TurboOFF();
			
		}
		
		checkInput = control.motorInput;
		velocity = rigidbody.velocity.magnitude;
		
		if(playTurbo){
			// With TurboVelocity 15, the blow-off needs a speed above 20.
			if(checkInput < 1 && velocity > TurboVelocity + 5)
				Turbokit();
			else if(checkInput < 1 && velocity < 0.1){
				// Stopping by name ends any running TurboRev, so the new one restarts its 0.3 s
				// wait.
				StopCoroutine("TurboRev");
				StartCoroutine("TurboRev");
			}
		}
		
		if(checkInput > 0)
			playTurbo = true;

		// Material writes happen at most once per CoolDownTime of real time, for example 0.1
		// allows about ten per second, and time scale has no effect on this.
		if (ExhaustHeatMesh != null && (lastMeshUpdateTime < Time.realtimeSinceStartup - CoolDownTime)) 
		{
			ExhaustHeatMesh.material.SetFloat( "_Multiplier", ExhaustTempreture );
			lastMeshUpdateTime = Time.realtimeSinceStartup;
		}
	}
	
	void Turbokit()
	{
		// Fires only when no sound is playing. Clearing playTurbo means throttle must be applied
		// again before another blow-off.
		if(!mainAudio.isPlaying)
		{
			Heat (HeatIncrement * 5.0f);
			mainAudio.clip = Turbosound;
			mainAudio.volume = Settings.SFXVolume;
			mainAudio.Play();
			if(Turboeffect)
				Turboeffect.gameObject.SetActive(true);
			playTurbo = false;
		}
	}
	
	internal void Heat(float heat) 
	{
		ExhaustTempreture += heat;
		// The clamp keeps the temperature in [0, MaxHeat]. With HeatIncrement 0.5, each blow-off
		// adds 2.5, so two reach a MaxHeat of 5.
		ExhaustTempreture = Mathf.Clamp( ExhaustTempreture, 0.0f, MaxHeat);
	}
	
	internal void SetHeat(float heat) 
	{
		ExhaustTempreture  = Mathf.Clamp( heat, 0.0f, MaxHeat);
	}
	
	IEnumerator TurboRev(){
		if(!mainAudio.isPlaying)
		{
			yield return new WaitForSeconds (0.3f);
			if(mainAudio.pitch < maxturboPitch){
				mainAudio.pitch=mainAudio.pitch + 0.02f;
			}
			mainAudio.clip = Turbosound;
			mainAudio.volume = Settings.SFXVolume;
			mainAudio.PlayOneShot(Turbosound);
			if (control.motorInput > 0.0f) 
			{
				Heat (HeatIncrement * 5.0f);
			}
			else
			{
				Heat (HeatIncrement);
			}
			if(Turboeffect)
				Turboeffect.gameObject.SetActive(true);
		}
	}
	
	void TurboOFF(){
		playTurbo = false;
		Turboeffect.gameObject.SetActive(false);
	}
}
