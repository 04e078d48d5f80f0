using UnityEngine;

public class ChatButton : MonoBehaviour {
    private float orginalSFXVolume; //initial SFX volume
    private float orginalMusicVolume; //initial Music volume
    private float orginalVoiceVolume; //initial Voice volume
    private bool fading; //flag is true if fading out or fading in

    /// <summary>
    /// Each call overwrites the snapshot with the three current volumes.
    /// </summary>
    public void OnVolumeChanged()
    {
        //store initial 
        orginalSFXVolume = Settings.SFXVolume;
        orginalMusicVolume = Settings.MusicVolume;
        orginalVoiceVolume = Settings.VoiceVolume;
    }
}
