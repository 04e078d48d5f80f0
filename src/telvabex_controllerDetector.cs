/*
 * Binds the control and audio settings screen to PlayerPrefsWrapper. OnEnable loads the saved
 * volumes into Settings and the sliders, then detect selects the radio button for the active
 * controller and fills in the checkboxes and sliders. The On handlers write changes back, and
 * loadedfromPref holds off the control handlers until the first load has finished. Volume changes
 * also go to Settings and to the ControlAudioVolume and ControlAudioVolumeJava components of the
 * matching type. OnDisable saves the prefs, and OnDestroy tells the MAIN object to update its
 * control settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class telvabex_controllerDetector : MonoBehaviour {

	public UIRadioButton keyboardButton;
	public UIRadioButton steeringButton;
	public UIRadioButton joystickButton;
	public UIRadioButton acceleratingButton;
	public UICheckboxDynamic autoAccelerate;
	public UICheckboxDynamic enableMoga;
	public UICheckboxDynamic autoVibration;
	public UICheckboxDynamic flipControl;
	public UICheckboxDynamic stableControl;
	public UISlider steeringSensitivity;
	public UISlider tiltSensitivity;
	public UISlider joypadSensitivity;
	public UISlider stableSlider;
	public UISlider musicVolume;
	public UISlider sfxVolume;
	/// <summary>
	/// False until detect first finishes and never reset afterwards, so later reloads run with the
	/// handlers already saving.
	/// </summary>
	bool loadedfromPref;
	Vector3 temp;
	
	void Start ()
	{

	}
	
	void OnEnable(){
		Settings.MusicVolume = PlayerPrefsWrapper.GetFloat ("MusicVolume", 0.5f );
		musicVolume.sliderValue = Settings.MusicVolume;
		Settings.SFXVolume = PlayerPrefsWrapper.GetFloat ("SFXVolume", 0.5f );
		sfxVolume.sliderValue = Settings.SFXVolume;
		// Voice volume goes only into Settings, since this screen has no slider for it.
		Settings.VoiceVolume = PlayerPrefsWrapper.GetFloat ("VoiceVolume", 0.5f );
		DoDetect();
	}

	void OnDestroy()
	{
		GameObject go = GameObject.Find("MAIN");
		if(go != null)
		{
			// DontRequireReceiver keeps this quiet when MAIN has no UpdateControlSettings method;
			// if there is no MAIN object, nothing is sent.
			go.SendMessage("UpdateControlSettings", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void DoDetect(){
		detect();
	}

	void OnDisable(){
		// Saves once when the screen is disabled, rather than on each change.
		PlayerPrefsWrapper.Save();
	}
	
	void detect(){
		string controlType = RelayGUIInput.GetControllerType();
		
		
		// An unrecognised controller type string selects no radio button. The checkboxes and
		// sliders below are used without null checks, so they must be assigned.
		switch(controlType){
		case "Accelerometer":
		{
			if(acceleratingButton){
				acceleratingButton.Activate();
				acceleratingButton.activateOnEnable = true;
			}
		}break;
		case "Joypad":
		{
			if(joystickButton){
				joystickButton.Activate();
				joystickButton.activateOnEnable = true;
			}
		}break;
		case "Steering":
		{
			if(steeringButton){
				steeringButton.Activate();
				steeringButton.activateOnEnable = true;
			}
		}break;
		case "Keyboard":
		{
			if(keyboardButton){
				keyboardButton.Activate();
				keyboardButton.activateOnEnable = true;
			}
		}break;
		}
		
		// Flags are stored as the strings "true" and "false", and any other stored string reads as
		// false. The defaults are: auto-accelerate off, EnableMoga on, vibration on, flip off and
		// stability off.
		string auto = PlayerPrefsWrapper.GetString("AutoAccelerate", "false");
		autoAccelerate.updateCheckbox(auto == "true");
		
		auto = PlayerPrefsWrapper.GetString("EnableMoga", "true");
		enableMoga.updateCheckbox(auto == "true");

		auto = PlayerPrefsWrapper.GetString("Vibration", "true");
		autoVibration.updateCheckbox(auto == "true");

		auto = PlayerPrefsWrapper.GetString("ControlFlip", "false");
		flipControl.updateCheckbox(auto == "true");

		auto = PlayerPrefsWrapper.GetString("CarStability", "false");
		stableControl.updateCheckbox(auto == "true");

		float value = PlayerPrefsWrapper.GetFloat("SteeringSensitivity", 0.5f);
		steeringSensitivity.sliderValue = value;
		value = PlayerPrefsWrapper.GetFloat("AccelerometerSensitivity", 0.5f);
		tiltSensitivity.sliderValue = value;
		value = PlayerPrefsWrapper.GetFloat("JoypadSensitivity", 0.5f);
		joypadSensitivity.sliderValue = value;		
		// Sensitivities default to 0.5 and stability strength to 1.
		value = PlayerPrefsWrapper.GetFloat("StableSensitivity", 1);
		stableSlider.sliderValue = value;
		
		loadedfromPref = true;
		// These run after loadedfromPref is set, so both write their flags back. ToggleStability
		// also shows or hides the stability slider and updates RelayGUIInput.
		OnFlipControl(flipControl.isChecked);
		ToggleStability(stableControl.isChecked);
	}
	
	void OnVibration(bool c)
	{
		// Ignored until detect has loaded the saved values once.
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetString("Vibration", c ? "true" : "false");
	}

	void OnAutoAccelerate(bool c)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetString("AutoAccelerate", c ? "true" : "false");
	}

	void OnEnableMoga(bool c)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetString("EnableMoga", c ? "true" : "false");
	}
	
	void OnFlipControl(bool c)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetString("ControlFlip", c ? "true" : "false");
	}
	
	void OnJoypadSensitivityChange(float val)
	{
		if(!loadedfromPref) return;
		
		PlayerPrefsWrapper.SetFloat("JoypadSensitivity", val );

		Debug.Log("OnJoypadSensitivityChange "+val);
	}
	
	void OnSteeringSensitivityChange(float val)
	{
		if(!loadedfromPref) return;
		
		PlayerPrefsWrapper.SetFloat("SteeringSensitivity", val );

		Debug.Log("OnSteeringSensitivityChange "+val);
	}
	
	void OnTiltSensitivityChange(float val)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetFloat("AccelerometerSensitivity", val);

		if(!Manager.Instance.Release)
			Debug.Log("OnTiltSensitivityChange " + val);
	}
	
	void OnStabilityChange(float val)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetFloat("StableSensitivity", val);

		if(!Manager.Instance.Release)
			Debug.Log("OnStableSensitivityChange " + val);
		// Moving the strength slider turns stability on and saves CarStability as "true".
		ToggleStability(true);
	}
	
	void ToggleStability(bool c)
	{
		if(loadedfromPref) PlayerPrefsWrapper.SetString("CarStability", c ? "true" : "false");
		// The slider's visibility follows c even before loading; only the save waits for
		// loadedfromPref.
		stableSlider.gameObject.SetActive(c);
		// Only one active RelayGUIInput is reached; without one, just the pref and the slider
		// change.
		RelayGUIInput input = (RelayGUIInput) FindObjectOfType(typeof(RelayGUIInput));
		if(input != null)
		{
			input.EnableStability(c);
		}
	}

	/// <summary>
	/// Saved as "SFXVolume", the key OnEnable reads back into Settings.SFXVolume, and pushed to every
	/// ControlAudioVolume, music and effects alike.
	/// </summary>
	void OnMasterVolumChange(float val)
	{
		PlayerPrefsWrapper.SetFloat("SFXVolume", val);
		Settings.SFXVolume = val;

		if(!Manager.Instance.Release)
			Debug.Log("OnMasterVolumChange " + val);

		// Unlike OnSFXVolumeChange, this skips the ChatButton and the ControlAudioVolumeJava
		// components.
		ControlAudioVolume[] audioVolume = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];

		// The as cast gives null when it fails, which this check catches.
		if(audioVolume != null && audioVolume.Length > 0)
		{
			foreach(ControlAudioVolume audio in audioVolume)
			{
				audio.SetVolume(val);
			}
		}
	}

	/// <summary>
	/// Unlike the control handlers, the volume handlers save without checking loadedfromPref.
	/// </summary>
	void OnMusicVolumeChange(float val)
	{
		Settings.MusicVolume = val;
		PlayerPrefsWrapper.SetFloat("MusicVolume", val);
		
		ChatButton chatbutton = FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chatbutton)
			chatbutton.OnVolumeChanged();

		ControlAudioVolume[] audioVolume = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];

		if(audioVolume != null && audioVolume.Length > 0)
		{
			foreach(ControlAudioVolume audio in audioVolume)
			{
				// Only Music-type components take this value; sound-effect volumes stay unchanged.
				if(audio.audioType == ControlAudioVolume.AudioType.Music)
					audio.SetVolume(val);
			}
		}

		ControlAudioVolumeJava[] audioVolumeJava = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		
		if(audioVolumeJava != null && audioVolumeJava.Length > 0)
		{
			foreach(ControlAudioVolumeJava audio in audioVolumeJava)
			{
				if(audio.audioType == AudioTypeJava.Music)
					audio.SetVolume(val);
			}
		}
	}
	
	/// <summary>
	/// Passes the value on the same way as OnMusicVolumeChange but does not save to
	/// PlayerPrefsWrapper. Being static, it needs no instance of this screen.
	/// </summary>
	public static void _OnMusicVolumeChange(float val)
	{
		Settings.MusicVolume = val;
		
		ChatButton chatbutton = FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chatbutton)
			chatbutton.OnVolumeChanged();

		ControlAudioVolume[] audioVolume = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];

		if(audioVolume != null && audioVolume.Length > 0)
		{
			foreach(ControlAudioVolume audio in audioVolume)
			{
				if(audio.audioType == ControlAudioVolume.AudioType.Music)
					audio.SetVolume(val);
			}
		}
		
		ControlAudioVolumeJava[] audioVolumeJava = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		
		if(audioVolumeJava != null && audioVolumeJava.Length > 0)
		{
			foreach(ControlAudioVolumeJava audio in audioVolumeJava)
			{
				if(audio.audioType == AudioTypeJava.Music)
					audio.SetVolume(val);
			}
		}
	}
	
	void OnSFXVolumeChange(float val)
	{
		Settings.SFXVolume = val;
		PlayerPrefsWrapper.SetFloat("SFXVolume", val);

		ChatButton chatbutton = FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chatbutton)
			chatbutton.OnVolumeChanged();

		ControlAudioVolume[] audioVolume = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];

		if(audioVolume != null && audioVolume.Length > 0)
		{
			foreach(ControlAudioVolume audio in audioVolume)
			{
				// Only SoundEffect-type components follow this slider.
				if(audio.audioType == ControlAudioVolume.AudioType.SoundEffect)
					audio.SetVolume(val);
			}
		}
		
		ControlAudioVolumeJava[] audioVolumeJava = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		
		if(audioVolumeJava != null && audioVolumeJava.Length > 0)
		{
			foreach(ControlAudioVolumeJava audio in audioVolumeJava)
			{
				if(audio.audioType == AudioTypeJava.SoundEffect)
					audio.SetVolume(val);
			}
		}
	}
	
	/// <summary>
	/// Mirrors OnSFXVolumeChange without saving to PlayerPrefsWrapper, and can be called without an
	/// instance.
	/// </summary>
	public static void _OnSFXVolumeChange(float val)
	{
		Settings.SFXVolume = val;

		ChatButton chatbutton = FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chatbutton)
			chatbutton.OnVolumeChanged();

		if(!Manager.Instance.Release)
			Debug.Log("OnSFXVolumeChange " + val);

		ControlAudioVolume[] audioVolume = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];

		if(audioVolume != null && audioVolume.Length > 0)
		{
			foreach(ControlAudioVolume audio in audioVolume)
			{
				if(audio.audioType == ControlAudioVolume.AudioType.SoundEffect)
					audio.SetVolume(val);
			}
		}
		
		ControlAudioVolumeJava[] audioVolumeJava = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		
		if(audioVolumeJava != null && audioVolumeJava.Length > 0)
		{
			foreach(ControlAudioVolumeJava audio in audioVolumeJava)
			{
				if(audio.audioType == AudioTypeJava.SoundEffect)
					audio.SetVolume(val);
			}
		}
	}
	
	/// <summary>
	/// Voice volume only reaches Settings, the prefs and the ChatButton; no audio component is
	/// changed here.
	/// </summary>
	void OnVoiceVolumeChange(float val)
	{
		Settings.VoiceVolume = val;
		PlayerPrefsWrapper.SetFloat("VoiceVolume", val);
		
		ChatButton chatbutton = FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chatbutton)
			chatbutton.OnVolumeChanged();
	}
    }
