using UnityEngine;

/// <summary>
/// Asset loaded from Resources as "economyDataBase": the rewards of each key, overriding the ones an
/// achievement ships with.
/// </summary>
public class EconomyDataBase : ScriptableObject
{
	[System.Serializable]
	public class EconomyData
	{
		public string key = "nil";
		public int star;
		public int money;
		public int xp;
	}

	public EconomyData[] data = new EconomyData[0];
}
