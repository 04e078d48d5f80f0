/// <summary>
/// Volumes and the director's time scale in force for this run. The settings screen loads the
/// volumes from prefs; sounds read them when they play.
/// </summary>
public static class Settings
{
	public static float SFXVolume = 0.5f;
	public static float MusicVolume = 0.5f;
	public static float VoiceVolume = 0.5f;
	public static float DirectorTimeScale = 1f;
}
