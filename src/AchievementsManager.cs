/*
 * Keeps one lazily created AchievementsManager that loads the achievement list from a Resources
 * asset. Before every query it refreshes each entry's star, money and xp from the economy data and
 * its completed flag from player prefs. Lookups match keys without regard to letter case. The two
 * unlock methods write 1 under the achievement's key, so the next refresh marks that entry
 * completed.
 */
using UnityEngine;

public class AchievementsManager {
	private static AchievementsManager instance;
	
	public static AchievementInfo[] achievementList;
	
	private AchievementsManager()
	{
		// The asset is loaded once, when Instance first builds the object; the static array then
		// holds the same AchievementInfo objects that every refresh updates in place.
		AchievementInfoData aInfo = Resources.Load("achievementList", typeof(AchievementInfoData)) as AchievementInfoData;
		achievementList = aInfo.achievementList;
		
		updateDataFromPrefs();
	}
	
	public static AchievementsManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new AchievementsManager();
			}
			
			return instance;
		}
	}
	
	private void updateDataFromPrefs()
	{
		for(int i=0;i<achievementList.Length;i++)
		{
			AchievementInfo a = achievementList[i];
			
			// override with economy values
			EconomyDataBase.EconomyData ecoData = EconomyManager.Instance.GetDataForKey(a.key);
			// A key of "nil" from the economy lookup means there is no override, so the asset's
			// own reward values stay.
			if(ecoData.key != "nil")
			{
				a.star = ecoData.star;
				a.money = ecoData.money;
				a.xp = ecoData.xp;
			}
			
			// check Completed
			int isCompleted = PlayerPrefsWrapper.GetInt(a.key,0);
			// Only a stored 1 counts as completed; any other stored value, including the default 0
			// for a missing key, marks the entry incomplete.
			if(isCompleted == 1)
			{
				a.isCompleted = true;
			}
			else {
				a.isCompleted = false;
			}
		}
	}
	
	public int AchievementCompletedCount()
	{
		updateDataFromPrefs();
		int result = 0;
		foreach(AchievementInfo a in achievementList)
		{
			if(a.isCompleted)
			{
				result++;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns -1 when the achievement is already completed, its xp reward when this call unlocks
	/// it, and 0 when no key matches. The unlock is written to prefs but Save is not called here.
	/// </summary>
	public int AchievementCompleted(string aKey)
	{
		updateDataFromPrefs();
		
		foreach(AchievementInfo a in achievementList)
		{
			if(a.key.ToLower() == aKey.ToLower())
			{
				if(a.isCompleted)
					return -1;
				PlayerPrefsWrapper.SetInt(a.key,1);
				return a.xp;
			}
		}
		
		return 0;
	}
	
	public AchievementInfo GetSocialAchievement(string aKey)
	{
		updateDataFromPrefs();
		
		foreach(AchievementInfo a in achievementList)
		{
			if(a.key.ToLower() == aKey.ToLower())
			{
				return a;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Works like AchievementCompleted, but returns the entry itself on a fresh unlock and null
	/// both for an already completed key and for an unknown one.
	/// </summary>
	public AchievementInfo SocialAchievementCompleted(string aKey)
	{
		updateDataFromPrefs();
		
		foreach(AchievementInfo a in achievementList)
		{
			if(a.key.ToLower() == aKey.ToLower())
			{
				if(a.isCompleted)
					return null;
				// else unlock
				PlayerPrefsWrapper.SetInt(a.key,1);
				return a;
			}
		}
		
		return null;
	}
}
