using System;
using UnityEngine;

/// <summary>
/// One image download: what to fetch (url), whose it is (id, userData), and, once done, the
/// texture or the error, handed to onDone.
/// </summary>
public class DownloadTask
{
	public string id = string.Empty;
	public string url = string.Empty;
	public object userData;
	public Action<DownloadTask> onDone;

	public Texture2D texture;
	public string error;
	public bool isDone;
}
