/*
 * Reads the "difficultiesList" asset from Resources and returns one DifficultyData entry by index,
 * logging an error and returning null for a negative or out-of-range index.
 */
using UnityEngine;

[System.Serializable]
public class DifficultyData{
	public string name;
	public string readableName;
	public string icon;
}

/// <summary>
/// Asset loaded from Resources as "difficultiesList", listing every difficulty in button order.
/// </summary>
public class DifficultyListData : ScriptableObject {

	public DifficultyData[] difficulties;

	public static DifficultyListData Get()
	{
		DifficultyListData l = (DifficultyListData) Resources.Load("difficultiesList", typeof(DifficultyListData));
		
		return l;
	}

	public static DifficultyData GetDataAt(int index)
	{
		if(index < 0)
		{
			Debug.LogError("DifficultyData index less than 0");
			return null;
		}

		DifficultyListData l = Get();

		// A missing asset or a null array is reported the same as an index past the end, such as
		// index 3 when there are three entries.
		if(l == null || l.difficulties == null || index >= l.difficulties.Length)
		{
			Debug.LogError("DifficultyData index is out of range");
			return null;
		}

		return l.difficulties[index];
	}
}
