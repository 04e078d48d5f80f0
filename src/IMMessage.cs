/*
 * A chat message serialized with LitJson, with a lazily parsed numeric time and a 15-character
 * preview.
 */
using UnityEngine;

[System.Serializable]
public class IMMessage
{
	public string time;
	
	public string userID;
	public string name;

	public string to;
	public string toName;
	
	public string message;
	public string type = string.Empty;

	/// <summary>
	/// -1 means time has not been parsed yet; time must be a numeric string for ToInt64.
	/// </summary>
	private long _time = -1;

	public string shortMessage
	{
		get
		{
			// For example, a 20-character message yields its first 15 characters plus "...".
			if (message.Length>15)
			{
				return message.Substring(0,15)+"...";
			}
			else
			{
				return message;
			}
		}
	}

	public long timeInLong()
	{
		if(_time == -1)
		{
			_time = System.Convert.ToInt64(time);
		}
		return _time;
	}

	public string ToJson()
	{
		return LitJson.JsonMapper.ToJson(this);
	}

	/// <summary>
	/// Because new hides object.ToString, only calls made through an IMMessage reference return
	/// JSON.
	/// </summary>
	public new string ToString()
	{
		return ToJson();
	}
}
