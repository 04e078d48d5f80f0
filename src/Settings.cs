/// <summary>
/// Volumes and the director's time scale in force for this run. The volumes start from the saved
/// prefs, which the settings screen writes; sounds read them when they play.
/// </summary>
public static class Settings
{
	public static float SFXVolume = PlayerPrefsWrapper.GetFloat("SFXVolume", 0.5f);
	public static float MusicVolume = PlayerPrefsWrapper.GetFloat("MusicVolume", 0.5f);
	public static float VoiceVolume = PlayerPrefsWrapper.GetFloat("VoiceVolume", 0.5f);
	public static float DirectorTimeScale = 1f;
}
