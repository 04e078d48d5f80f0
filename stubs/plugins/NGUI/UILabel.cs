// Stands in for NGUI's UILabel (the game's copy, with its Arabic/Hindi flags and true-type font), written from the
// game's calls. It keeps its text and settings and measures the text (a fixed average glyph width of half a line
// height, word wrap at lineWidth, maxLineCount); nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	const float GlyphWidth = 0.5f;
	static readonly Regex Encoding = new Regex(@"\[(?:[0-9A-Fa-f]{6}|-)\]");

	[SerializeField] string mText = string.Empty;

	public UIFont font;
	public Font trueTypeFont;
	/// <summary>Wrap width in pixels (the label's scale is its line height in pixels); 0 means no wrapping.</summary>
	public float lineWidth;
	/// <summary>Most lines shown; 0 means no limit.</summary>
	public int maxLineCount;
	public bool password;
	/// <summary>When set, colour codes such as [FF0000] and [-] are markup, not text.</summary>
	public bool supportEncoding = true;
	public UIFont.SymbolStyle symbolStyle;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public bool mFixArabic;
	public bool mFixHindi;

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? string.Empty;
			if (mText != v) { mText = v; mChanged = true; }
		}
	}

	/// <summary>The lines as shown: markup removed, password masked, wrapped and cut to maxLineCount.</summary>
	List<string> PrintedLines()
	{
		string s = supportEncoding ? Encoding.Replace(mText, string.Empty) : mText;
		if (password) s = new string('*', s.Length);
		float scale = cachedTransform.localScale.x;
		int perLine = lineWidth > 0f && scale > 0f ? Mathf.Max(1, (int)(lineWidth / scale / GlyphWidth)) : int.MaxValue;
		var lines = new List<string>();

		foreach (string paragraph in s.Replace("\r", string.Empty).Split('\n'))
		{
			string line = string.Empty;
			foreach (string word in paragraph.Split(' '))
			{
				string w = word;
				string joined = line.Length == 0 ? w : line + " " + w;
				if (joined.Length <= perLine) { line = joined; continue; }
				if (line.Length > 0) lines.Add(line);
				while (w.Length > perLine) { lines.Add(w.Substring(0, perLine)); w = w.Substring(perLine); }
				line = w;
			}
			lines.Add(line);
		}
		if (maxLineCount > 0 && lines.Count > maxLineCount) lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
		return lines;
	}

	/// <summary>Printed size in line heights: longest line by line count (one by one for no text).</summary>
	public override Vector2 relativeSize
	{
		get
		{
			if (mText.Length == 0) return Vector2.one;
			List<string> lines = PrintedLines();
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * GlyphWidth, lines.Count);
		}
	}

	/// <summary>Printed size in the parent's units (relativeSize times the label's scale).</summary>
	public Vector3 TextSize
	{
		get
		{
			Vector2 s = relativeSize;
			Vector3 scale = cachedTransform.localScale;
			return new Vector3(s.x * scale.x, s.y * scale.y, 0f);
		}
	}
}
