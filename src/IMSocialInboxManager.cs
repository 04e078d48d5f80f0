/*
 * Plain data types for inbox news: a news item, a read marker, a request range, and a response
 * with items and lastTime. IMNews keeps its times as strings, parses them to long on first use and
 * caches the results, and holds a downloaded texture beside the serialized fields.
 */
using System;
using System.Collections.Generic;

public class IMNews
{
	public string createTime;

	public string updateTime;

	public string expireTime;

	public string header;

	public string icon;

	public string detail;

	public string image;

	public string link;

	public string linkLabel;

	private UnityEngine.Texture2D _texture;

	public bool imageDownloaded;

	public bool imageDownloading;

	public bool read;

	/// <summary>
	/// -1 means not parsed yet, so a time string whose value is -1 is parsed again on every call.
	/// </summary>
	private long _creationTime = -1L;

	private long _updateTime = -1L;

	public UnityEngine.Texture2D getImageTexture()
	{
		return this._texture;
	}

	public void setImageTexture(UnityEngine.Texture2D texture)
	{
		this._texture = texture;
	}

	public string id
	{
		get
		{
			return this.createTime;
		}
	}

	public long creationTimeInLong()
	{
		if (this._creationTime == -1L)
		{
			// Non-numeric text makes Convert.ToInt64 throw a FormatException.
			this._creationTime = Convert.ToInt64(this.createTime);
		}
		return this._creationTime;
	}

	public long updateTimeInLong()
	{
		if (this._updateTime == -1L)
		{
			this._updateTime = Convert.ToInt64(this.updateTime);
		}
		return this._updateTime;
	}

	public string ToJson()
	{
		return LitJson.JsonMapper.ToJson(this);
	}
}

public class IMUserNewsRead
{
	public string newsID;
}

public class IMRequestNews
{
	public string from;

	public string to;
}

public class IMResponeNews
{
	public List<IMNews> news;

	public string lastTime;
}
