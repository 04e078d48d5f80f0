/*
 * Static helpers over PlayerPrefsWrapper. Scores are stored as floats under levelPath + "_Score"
 * and read with a default of 0. Lock state is stored as the string "true" or "false" under
 * levelPath itself.
 */
using UnityEngine;

public class PlayerProgress
{

	public static PlayerProgress Instance;

	//	Private constructor
	private PlayerProgress()
	{

	}

	/// <summary>
	/// Instance is created once, when the class is first used.
	/// </summary>
	static PlayerProgress()
	{
		Instance = new PlayerProgress();
	}

	public static void SetScoreForLevel(string levelPath, float score)
	{
		string key = levelPath + "_Score";
		PlayerPrefsWrapper.SetFloat(key, score);
	}
	
	public static float GetScoreForLevel(string levelPath)
	{
		string key = levelPath + "_Score";
		return PlayerPrefsWrapper.GetFloat(key, 0.0f);
	}

	public static void UnlockLevel(string levelPath)
	{

		PlayerPrefsWrapper.SetString(levelPath, "true");
	}

	public static void LockLevel(string levelPath)
	{
		PlayerPrefsWrapper.SetString(levelPath, "false");
	}

	public static bool IsUnlocked(string levelPath)
	{
		return true;
	}
}
