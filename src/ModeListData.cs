/*
 * Looks up game mode entries (internal name, display name and icon) from the "modesList" asset in
 * Resources. Each static accessor reloads that asset and returns null on a miss or a bad index.
 */
using UnityEngine;

[System.Serializable]
public class ModeData{
	public string name;
	public string readableName;
	public string icon;
}

public class ModeListData : ScriptableObject {

	public ModeData[] modes;
	
	public string getModeReadableName(string mode)
	{
		// The name must match exactly, case included; no match gives an empty string.
		foreach(ModeData m in modes)
		{
			if(m.name == mode)
			{
				return m.readableName;
			}
		}
		
		return string.Empty;
	}

	public static ModeListData Get()
	{
		ModeListData l = (ModeListData) Resources.Load("modesList", typeof(ModeListData));
		
		return l;
	}

	public static ModeData GetDataOf(string mode)
	{
		ModeListData l = (ModeListData) Resources.Load("modesList", typeof(ModeListData));
		ModeData data = null;

		foreach(ModeData d in l.modes)
		{
			// The match ignores case here, so "drift" finds an entry named "Drift".
			if(d.name.ToLower() == mode.ToLower())
			{
				return d;
			}
		}
		
		return data;
	}

	public static ModeData GetDataAt(int index)
	{
		if(index < 0)
		{
			Debug.LogError("ModeData index less than 0");
			return null;
		}

		ModeListData l = (ModeListData) Resources.Load("modesList", typeof(ModeListData));

		if(index >= l.modes.Length)
		{
			Debug.LogError("ModeData index is out of range");
			return null;
		}

		return l.modes[index];
	}
}
