/// <summary>
/// One achievement of the "achievementList" asset: its key (also its prefs key, 1 once
/// completed), its star, money and xp rewards (the economy values override them), and whether it
/// is completed.
/// </summary>
[System.Serializable]
public class AchievementInfo
{
	public string key;
	public int star;
	public int money;
	public int xp;
	public bool isCompleted;
}
