using UnityEngine;

/// <summary>
/// Starts the game's web requests: a GET without a form, a POST with one. The caller yields on the
/// returned WWW and reads text/error/texture from it.
/// </summary>
public static class RequestManager
{
	public static WWW Get(string url)
	{
		Debug.Log("RequestManager GET " + url);
		return new WWW(url);
	}

	public static WWW Get(string url, WWWForm form)
	{
		if (form == null)
			return Get(url);
		Debug.Log("RequestManager POST " + url);
		return new WWW(url, form);
	}
}
