using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: finding children by name, component lookups, id and time conversions, Arabic and
/// Hindi display text, and the byte forms of smoke colours and icons.
/// </summary>
public static class utiles
{
	/// <summary>
	/// Separator between a user id and the bundle suffix the servers add, e.g. "g123_#$_com.x.y".
	/// </summary>
	public const string IdSeparator = "_#$_";

	#region children

	/// <summary>
	/// First descendant (inactive ones included, the root excluded) with exactly this name, or null.
	/// A miss is logged unless showError is false.
	/// </summary>
	public static Transform findChild(Transform root, string name, bool showError)
	{
		if (root == null)
		{
			if (showError)
				Debug.LogError("findChildByName : root is null, looking for " + name);
			return null;
		}
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			if (t != root && t.name == name)
				return t;
		}
		if (showError)
			Debug.LogError("findChildByName : can not find " + name + " in " + root.name);
		return null;
	}

	public static GameObject findChildByName(GameObject root, string name, bool showError = true)
	{
		Transform t = findChild(root != null ? root.transform : null, name, showError);
		return t != null ? t.gameObject : null;
	}

	public static T findChildByName<T>(GameObject root, string name, bool showError = true) where T : Component
	{
		return findChildByName<T>(root != null ? root.transform : null, name, showError);
	}

	public static T findChildByName<T>(Component root, string name, bool showError = true) where T : Component
	{
		Transform t = findChild(root != null ? root.transform : null, name, showError);
		if (t == null)
			return null;
		T c = t.GetComponent<T>();
		if (c == null && showError)
			Debug.LogError("findChildByName : " + name + " has no " + typeof(T).Name);
		return c;
	}

	/// <summary>
	/// Sets every descendant called name active or inactive.
	/// </summary>
	public static void enableChildrenByName(Transform root, bool enable, string name)
	{
		if (root == null)
			return;
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			if (t != root && t.name == name)
				t.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Destroys every child of root.
	/// </summary>
	public static void ClearChildren(Transform root)
	{
		if (root == null)
			return;
		List<GameObject> children = new List<GameObject>();
		foreach (Transform t in root)
			children.Add(t.gameObject);
		foreach (GameObject go in children)
		{
			go.transform.parent = null;
			UnityEngine.Object.Destroy(go);
		}
	}

	#endregion

	#region components

	/// <summary>
	/// The T on t or on its nearest parent that has one.
	/// </summary>
	public static T GetComponetInParent<T>(this Transform t) where T : Component
	{
		while (t != null)
		{
			T c = t.GetComponent<T>();
			if (c != null)
				return c;
			t = t.parent;
		}
		return null;
	}

	/// <summary>
	/// Every T on root and below it, inactive objects included.
	/// </summary>
	public static T[] getAllComponents<T>(GameObject root) where T : Component
	{
		return root == null ? new T[0] : root.GetComponentsInChildren<T>(true);
	}

	public static T[] getAllComponents<T>(Component root) where T : Component
	{
		return root == null ? new T[0] : root.gameObject.GetComponentsInChildren<T>(true);
	}

	/// <summary>
	/// Enables or disables every T on root and below it.
	/// </summary>
	public static void SetCompnentEnable<T>(GameObject root, bool enable) where T : Behaviour
	{
		foreach (T c in getAllComponents<T>(root))
			c.enabled = enable;
	}

	public static void SetCompnentEnable<T>(Component root, bool enable) where T : Behaviour
	{
		foreach (T c in getAllComponents<T>(root))
			c.enabled = enable;
	}

	/// <summary>
	/// Moves the object's renderers to the "NoBlur" layer, which the motion blur camera leaves out;
	/// without such a layer nothing changes.
	/// </summary>
	public static void ExecludeFromBlur(GameObject go)
	{
		int layer = LayerMask.NameToLayer("NoBlur");
		if (go == null || layer < 0)
			return;
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
			r.gameObject.layer = layer;
	}

	#endregion

	#region strings

	public static bool IsNullOrEmpty(this string s)
	{
		return string.IsNullOrEmpty(s);
	}

	public static bool NotNullOrEmpty(this string s)
	{
		return !string.IsNullOrEmpty(s);
	}

	/// <summary>
	/// The user id without the bundle suffix: "g123_#$_com.x.y" gives "g123".
	/// </summary>
	public static string GetFirstPartId(string id)
	{
		if (string.IsNullOrEmpty(id))
			return string.Empty;
		int i = id.IndexOf(IdSeparator, StringComparison.Ordinal);
		return i < 0 ? id : id.Substring(0, i);
	}

	public static string toString(string[] items, string separator)
	{
		return items == null ? string.Empty : string.Join(separator, items);
	}

	/// <summary>
	/// Unix time to local time; values above 10^11 are taken as milliseconds (the servers' form),
	/// smaller ones as seconds.
	/// </summary>
	public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
	{
		DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		if (unixTimeStamp > 100000000000L)
			return epoch.AddMilliseconds(unixTimeStamp).ToLocalTime();
		return epoch.AddSeconds(unixTimeStamp).ToLocalTime();
	}

	static bool isArabicChar(char c)
	{
		return (c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
	}

	public static bool IsArabic(string text)
	{
		if (string.IsNullOrEmpty(text))
			return false;
		foreach (char c in text)
		{
			if (isArabicChar(c))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Orders Arabic text for a left-to-right label: the runs are laid out right to left, and the
	/// letters of each Arabic run reversed, while numbers and Latin words keep their own order.
	/// </summary>
	public static string ToArabic(string text)
	{
		if (!IsArabic(text))
			return text;
		List<string> runs = new List<string>();
		StringBuilder run = new StringBuilder();
		bool runArabic = false;
		foreach (char c in text)
		{
			bool arabic = isArabicChar(c) || (char.IsWhiteSpace(c) && runArabic) || (char.IsPunctuation(c) && runArabic);
			if (run.Length > 0 && arabic != runArabic)
			{
				runs.Add(runArabic ? reverse(run.ToString()) : run.ToString());
				run.Length = 0;
			}
			runArabic = arabic;
			run.Append(c);
		}
		if (run.Length > 0)
			runs.Add(runArabic ? reverse(run.ToString()) : run.ToString());
		runs.Reverse();
		return string.Concat(runs.ToArray());
	}

	static string reverse(string s)
	{
		char[] a = s.ToCharArray();
		Array.Reverse(a);
		return new string(a);
	}

	/// <summary>
	/// Writes the digits 0-9 as Devanagari digits.
	/// </summary>
	public static string ToHindi(string text)
	{
		if (string.IsNullOrEmpty(text))
			return text;
		StringBuilder sb = new StringBuilder(text.Length);
		foreach (char c in text)
			sb.Append(c >= '0' && c <= '9' ? (char)('\u0966' + (c - '0')) : c);
		return sb.ToString();
	}

	#endregion

	#region bytes

	/// <summary>
	/// Colours as r, g, b, a floats each; DeserializeColor reads them back.
	/// </summary>
	public static byte[] Serialize(Color[] colors)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		w.Write(colors == null ? 0 : colors.Length);
		if (colors != null)
		{
			foreach (Color c in colors)
			{
				w.Write(c.r);
				w.Write(c.g);
				w.Write(c.b);
				w.Write(c.a);
			}
		}
		w.Flush();
		return ms.ToArray();
	}

	public static Color[] DeserializeColor(byte[] data)
	{
		BinaryReader r = new BinaryReader(new MemoryStream(data));
		Color[] colors = new Color[r.ReadInt32()];
		for (int i = 0; i < colors.Length; i++)
			colors[i] = new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		return colors;
	}

	/// <summary>
	/// The image as Base64 PNG text, for storing in prefs.
	/// </summary>
	public static string getStringData(Texture2D image)
	{
		if (image == null)
			return string.Empty;
		return Convert.ToBase64String(image.EncodeToPNG());
	}

	/// <summary>
	/// Loads text made by getStringData into the texture; empty or broken text leaves it unchanged.
	/// </summary>
	public static void setFromStringData(Texture2D image, string data)
	{
		if (image == null || string.IsNullOrEmpty(data))
			return;
		try
		{
			image.LoadImage(Convert.FromBase64String(data));
		}
		catch (FormatException)
		{
			Debug.LogError("setFromStringData : bad image data");
		}
	}

	#endregion
}
