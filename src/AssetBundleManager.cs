using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset bundles shipped with the game (StreamingAssets/&lt;name&gt;.unity3d): Get starts (or
/// returns the running) load of one, Unload forgets it.
/// </summary>
public static class AssetBundleManager
{
	static Dictionary<string, WWW> loads = new Dictionary<string, WWW>();

	public static string GetPath(string name)
	{
		return "file://" + Application.streamingAssetsPath + "/" + name + ".unity3d";
	}

	public static WWW Get(string name)
	{
		WWW w;
		if (!loads.TryGetValue(name, out w) || (w.isDone && !string.IsNullOrEmpty(w.error)))
		{
			w = new WWW(GetPath(name));
			loads[name] = w;
		}
		return w;
	}

	public static void Unload(string name)
	{
		WWW w;
		if (!loads.TryGetValue(name, out w))
			return;
		loads.Remove(name);
		if (w.isDone && w.assetBundle != null)
			w.assetBundle.Unload(false);
	}
}
