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
		int code = (this.code.ToLower()+this.number.ToLower()).GetHashCode();
		int checkCode = Mathf.Abs(code);
		string checkKey = checkCode.ToString();
		return checkKey;
	}
	//---------------
	public string getPlateType()
	{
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
