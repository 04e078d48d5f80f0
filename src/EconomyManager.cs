using UnityEngine;

/// <summary>
/// Looks up economy values by key in the "economyDataBase" asset (none when it is missing).
/// </summary>
public class EconomyManager
{
	private static EconomyManager instance;
	private EconomyDataBase dataBase;

	private EconomyManager()
	{
		dataBase = Resources.Load("economyDataBase", typeof(EconomyDataBase)) as EconomyDataBase;
	}

	public static EconomyManager Instance
	{
		get
		{
			if (instance == null)
				instance = new EconomyManager();
			return instance;
		}
	}

	/// <summary>
	/// The entry for key (case ignored), or one with key "nil" when there is none.
	/// </summary>
	public EconomyDataBase.EconomyData GetDataForKey(string key)
	{
		if (dataBase != null && dataBase.data != null)
		{
			foreach (EconomyDataBase.EconomyData d in dataBase.data)
			{
				if (d != null && d.key != null && d.key.ToLower() == key.ToLower())
					return d;
			}
		}
		return new EconomyDataBase.EconomyData();
	}
}
