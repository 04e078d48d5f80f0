/*
 * Serializable record of one number plate. The plate catalogue assets store arrays of it, and
 * NumberPlateSystem and PlateInformations use it for purchased and selected plates. getUniqueCode
 * turns code plus number into the key under which a purchased plate is stored in player prefs.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlateData 
{
	public enum PlateType
	{
		Short,
		Long,
		Special
	};
	
	public string name = string.Empty;
	public string model = string.Empty;
	public string previewModel = string.Empty;
	public string code = string.Empty;
	public string number = string.Empty;
	public PlateType type;
	public int price;
	
	public Vector3 pos;
	public Quaternion rot;
	public Vector3 scale;
	
	public string bodyMeshName;
	//----------------
	public string getUniqueCode()
	{
		// Lower-casing makes the key ignore letter case, and Mathf.Abs makes it non-negative for
		// ordinary hash values.
		int code = stableHash(this.code.ToLower()+this.number.ToLower());
		int checkCode = Mathf.Abs(code);
		string checkKey = checkCode.ToString();
		return checkKey;
	}
	//---------------
	// The saved plate keys must be the same in every run, which string.GetHashCode is not on .NET.
	public static int stableHash(string s)
	{
		// Example: "a" hashes to 17 * 31 + 97 = 624. The unchecked block makes overflow on long
		// strings wrap around instead of throwing.
		int h = 17;
		foreach(char c in s)
			h = unchecked(h * 31 + c);
		return h;
	}
	//---------------
	public string getPlateType()
	{
		// Special is written as "Short", because only Long has its own string.
		if(type == PlateType.Long)
			return "Long";
		return "Short";
	}
	//---------------
	public void setPlateType(string t)
	{
		if(t == "Long")
			type = PlateType.Long;
		else
			type = PlateType.Short;
	}
	//---------------
}
