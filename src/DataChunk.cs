using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A named set of typed prefs values kept apart from the profiles, e.g. the writes PlayerPrefsWrapper
/// collects while it is locked. SaveMemory keeps them in memory only; SavePrefs also writes them
/// through EncryptedPlayerPrefs under "&lt;name&gt;_chunk". Dump gives them in PlayerPrefsWrapper's
/// export form ("key.type.N=value=V" joined with "-key-"), which PlayerPrefsWrapper.Merge/Set read.
/// </summary>
public class DataChunk
{
	public enum SaveType
	{
		SaveMemory,
		SavePrefs
	}

	private string name;
	private SaveType saveType;

	// Keys in the order they were first set, each with its type and text value.
	private List<string> keys = new List<string>();
	private Dictionary<string, PlayerPrefsWrapper.DataType> types = new Dictionary<string, PlayerPrefsWrapper.DataType>();
	private Dictionary<string, string> values = new Dictionary<string, string>();

	public DataChunk(string name, SaveType saveType)
	{
		this.name = name;
		this.saveType = saveType;
		if (saveType == SaveType.SavePrefs)
			Load(EncryptedPlayerPrefs.GetString(prefsKey, string.Empty));
	}

	public string Name { get { return name; } }

	string prefsKey { get { return name + "_chunk"; } }

	void set(string key, PlayerPrefsWrapper.DataType type, string value)
	{
		if (!values.ContainsKey(key))
			keys.Add(key);
		types[key] = type;
		values[key] = value ?? string.Empty;
		persist();
	}

	void persist()
	{
		if (saveType == SaveType.SavePrefs)
			EncryptedPlayerPrefs.SetString(prefsKey, Dump());
	}

	public void SetInt(string key, int value)
	{
		set(key, PlayerPrefsWrapper.DataType.IntType, value.ToString());
	}

	public void SetFloat(string key, float value)
	{
		set(key, PlayerPrefsWrapper.DataType.FloatType, value.ToString());
	}

	public void SetString(string key, string value)
	{
		set(key, PlayerPrefsWrapper.DataType.StringType, value);
	}

	public void SetIcon(string key, Texture2D image)
	{
		set(key, PlayerPrefsWrapper.DataType.TextureType, utiles.getStringData(image));
	}

	public bool HasKey(string key)
	{
		return values.ContainsKey(key);
	}

	public string GetString(string key, string defaultValue = "")
	{
		string v;
		return values.TryGetValue(key, out v) ? v : defaultValue;
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		int v;
		return int.TryParse(GetString(key, null), out v) ? v : defaultValue;
	}

	public float GetFloat(string key, float defaultValue = 0f)
	{
		float v;
		return float.TryParse(GetString(key, null), out v) ? v : defaultValue;
	}

	public void DeleteKey(string key)
	{
		if (values.Remove(key))
		{
			keys.Remove(key);
			types.Remove(key);
			persist();
		}
	}

	public void DeleteAll()
	{
		keys.Clear();
		types.Clear();
		values.Clear();
		persist();
	}

	/// <summary>
	/// Every value in the export form; an empty chunk gives an empty string.
	/// </summary>
	public string Dump()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < keys.Count; i++)
		{
			if (i > 0)
				sb.Append("-key-");
			sb.Append(keys[i]).Append(".type.").Append((int)types[keys[i]]).Append("=value=").Append(values[keys[i]]);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Replaces the contents with text in the export form; malformed entries are skipped.
	/// </summary>
	public void Load(string data)
	{
		keys.Clear();
		types.Clear();
		values.Clear();
		if (string.IsNullOrEmpty(data))
			return;
		foreach (string entry in data.Split(new string[] { "-key-" }, StringSplitOptions.None))
		{
			int v = entry.IndexOf("=value=", StringComparison.Ordinal);
			if (v < 0)
				continue;
			string[] keyType = entry.Substring(0, v).Split(new string[] { ".type." }, StringSplitOptions.None);
			int type;
			if (keyType.Length != 2 || !int.TryParse(keyType[1], out type))
				continue;
			if (!values.ContainsKey(keyType[0]))
				keys.Add(keyType[0]);
			types[keyType[0]] = (PlayerPrefsWrapper.DataType)type;
			values[keyType[0]] = entry.Substring(v + "=value=".Length);
		}
	}
}
