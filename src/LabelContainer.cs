/*
 * Serializable records that hold, for one language, a label's position, rotation and scale
 * together with the font, text, layout and effect settings applied to that label.
 */
using System;
using UnityEngine;

[Serializable]
public class LabelContainer
{
	public string language;
	public LanguageCode languageCode;
	
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scale;
	
	public LabelInfo labelInfo;
}

[Serializable]
public class LabelInfo
{
	public UIFont font;
	public Font trueTypeFont;
	
	public string text;
	public float lineWidth;
	public int lineCount = 0;
	public int depth;
	
	public bool password;
	public bool encoding;
	public bool fixArabic;
	public bool fixHindi;
	
	public UIFont.SymbolStyle symbols;
	public UILabel.Effect effect;
	public UIWidget.Pivot pivot;
	public Color effectColor;
}
