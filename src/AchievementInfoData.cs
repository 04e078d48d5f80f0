using UnityEngine;

/// <summary>
/// Asset loaded from Resources as "achievementList", listing every achievement.
/// </summary>
public class AchievementInfoData : ScriptableObject
{
	public AchievementInfo[] achievementList = new AchievementInfo[0];
}
