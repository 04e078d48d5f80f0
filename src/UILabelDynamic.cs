/*
 * Drives an NGUI UILabel on the same object. It picks a font name for the configured language,
 * loads that font as a UIFont from Resources under a theme/resolution path, and fills the text
 * from a translation, the raw key or player prefs, depending on type. It then copies the effect,
 * color and layout fields onto the label. Set is the single apply step, and the property setters,
 * Awake, OnEnable, OnLocalize and the static Refresh all reach it. The cached label is cleared on
 * disable, so the next enable runs Set again.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class UILabelDynamic : MonoBehaviour
{
	/// <summary>
	/// Selects how Set turns textKey into label text.
	/// </summary>
	public UILabelDynamic.Type type;
	/// <summary>
	/// Per-language font resource names; getFont falls back to the first entry when no language
	/// matches.
	/// </summary>
	public UILabelDynamic.FontsAtlas[] fonts;
	
	
	private UILabelDynamic.FontsAtlas[] oldFonts;
	private UILabel label;
	
	[SerializeField]
	private LanguageCode _language;
	
	/// <summary>
	/// Shown when the player-pref lookup finds nothing; for PlayerPrefInt it must parse as an int.
	/// </summary>
	public string defaultValue = string.Empty;
	
	// key used for localization, playerprefs or the value.
	[SerializeField]
	private string textKey = string.Empty;
	
	public string loadFromPref = string.Empty;
	public string saveToPref = string.Empty;
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}
	
	[SerializeField]
	private Effect _effect = Effect.None;
	[SerializeField]
	private Color _effectColor = Color.black;
	[SerializeField]
	private Color _color = Color.white;
	public bool password = false;
	public float lineWidth = 0;
	public int lineCount = 0;
	[SerializeField]
	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
	[SerializeField]
	private bool fixArabic = false;
	
	public enum Type
	{
		None,
		Localization,
		PlayerPrefInt,
		PlayerPrefString,
		GameSettings
	}
	
	/// <summary>
	/// Finds or adds the UILabel without calling Set, so neither font nor text is applied by this
	/// getter.
	/// </summary>
	public UILabel Label
	{
		get
		{
			if (label == null)
			{
				label = gameObject.GetComponent<UILabel>();
				if (label == null)
					label = gameObject.AddComponent<UILabel>();
			}
			return label;
		}
	}
	
	public string TextKey
	{
		get
		{
			return textKey;
		}
		set
		{
			if (textKey != value)
			{
				textKey = value;
				Set();
			}
		}
	}
	
	/// <summary>
	/// The setter only stores the value; it takes effect at the next Set, such as through
	/// OnLocalize or Refresh.
	/// </summary>
	public LanguageCode language
	{
		get
		{
			return _language;
		}
		set
		{
			_language = value;
		}
	}
	
	public Effect effect
	{
		get
		{
			return _effect;
		}
		set
		{
			if (_effect != value)
			{
				_effect = value;
				Set();
			}
		}
	}

	/// <summary>
	/// Unlike the other setters, this one calls Set even when the color is unchanged.
	/// </summary>
	public Color effectColor
	{
		get
		{
			return _effectColor;
		}
		set
		{
			_effectColor = value;
			Set();
		}
	}
	
	public Color color
	{
		get
		{
			return _color;
		}
		
		set
		{
			if (_color != value)
			{
				_color = value;
				Set();
			}
		}
	}
	
	public UIWidget.Pivot Pivot
	{
		get {return pivot;}
	}
	
	/// <summary>
	/// Works only on an already cached label: the getter returns false and the setter does nothing
	/// when none is cached, and the next Set overwrites the flag from the fixArabic field.
	/// </summary>
	public bool FixArabic
	{
		get 
		{
			if (label != null)
			{
				return label.mFixArabic;
			}
			return false;
		}
		set
		{
			if (label != null)
			{
				label.mFixArabic = value;
			}
		}
	}
	
	void Awake()
	{
		if (label == null)
			Set();
	}
	
	/// <summary>
	/// Uses an exact language match first, then the first entry, then empty; with fonts [EN:"a",
	/// FR:"b"], a request for DE returns "a".
	/// </summary>
	string getFont(LanguageCode code)
	{
		if (fonts == null)
			return string.Empty;
		for(int i = 0; i < fonts.Length; i++)
		{
			if (fonts[i].language == code)
				return fonts[i].font;
		}
		
		if (fonts.Length > 0)
			return fonts[0].font;
		
		return string.Empty;
	}
	
	void Set()
	{
		LanguageCode language = LanguageCode.EN;
		string font = string.Empty;
		
		// if set to any language, use the English font
		if (_language == 0)
			font = getFont(language);
		else
			font = getFont(_language);
		
		// With no font name, Set returns before touching the label, so its text and style stay as
		// they were.
		if (font == string.Empty)
			return;
		
		string guiTheme 		= "theme1";
		// The load path is theme1/<resolution>/<font>.
		string guiStyleName 	= QualityManager.gui_theme_reselution;
		
		label = gameObject.GetComponent<UILabel>();
		if (label == null)
			label = gameObject.AddComponent<UILabel>();
		
		label.mFixArabic = fixArabic;
		
		UIFont atlas = null;
		try
		{
			// A missing resource yields null and a thrown exception is logged; either way the
			// block below is skipped, and the label keeps its old font, text and style.
			atlas = (UIFont)Resources.Load(guiTheme + "/" + guiStyleName + "/" + font, typeof(UIFont));
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
		
		if (atlas != null)
		{
			label.font = atlas;
			
			if ((type == Type.Localization) && (!string.IsNullOrEmpty(textKey)))
			{
				// |= keeps the inspector fixArabic flag and also turns it on whenever the current
				// language is AR.
				label.mFixArabic |= Translations.CurrentLanguage == LanguageCode.AR;
				label.text = Translations.Get(textKey);
			}
			else if (type == Type.None)
			{
				label.text = textKey;
			}
			else if (type == Type.PlayerPrefString)
			{
				// An empty stored string is treated the same as a missing one and falls back to
				// defaultValue.
				label.text = PlayerPrefsWrapper.GetString(textKey, string.Empty);
				if (label.text == string.Empty)
					label.text = defaultValue;
			}
			else if (type == Type.PlayerPrefInt)
			{
				// -1 stands for a missing key, so a stored -1 is shown the same way. A missing key
				// with defaultValue "007" displays "7", because the value is parsed and
				// reformatted.
				int number = PlayerPrefsWrapper.GetInt(textKey, -1);

				if (number == -1 && defaultValue != string.Empty)
				{
					label.text = int.Parse(defaultValue).ToString();
				}
				else if (number != -1)
				{
					label.text = number.ToString();
				}
				else
					label.text = string.Empty;
			}
			// Converts by underlying value, so None/Shadow/Outline map to the UILabel.Effect
			// values 0/1/2.
			label.effectStyle = (UILabel.Effect)effect;
			label.effectColor = effectColor;
			label.color = color;
			label.password = password;
			label.lineWidth = lineWidth;
			label.maxLineCount = lineCount;
			label.pivot = pivot;
		}
		oldFonts = new UILabelDynamic.FontsAtlas[fonts.Length];
		for(int i = 0; i < fonts.Length; i++)
		{
		}
	}
	
	void OnEnable()
	{
		if (label == null)
		{
			Set();
		}
		if (label)
			label.enabled = true;
	}
	
	void OnDisable()
	{
		if (label == null)
		{
			Set();
		}
		if (label)
			label.enabled = false;
		label = null;
	}
	
	void OnDestroy() 
	{
		label = null;
	}
	
	public void OnLocalize()
	{
		Set();
	}
	
	/// <summary>
	/// Reapplies Set on every UILabelDynamic that FindObjectsOfType returns, for example after a
	/// global theme or language change.
	/// </summary>
	public static void Refresh()
	{
		UILabelDynamic[] labels = FindObjectsOfType(typeof(UILabelDynamic)) as UILabelDynamic[];
		for (int c = 0; c < labels.Length; c++)
			labels[c].Set();
	}

	/// <summary>
	/// Pairs a language with the font resource name that getFont returns for it.
	/// </summary>
	[System.Serializable]
	public class FontsAtlas {
		public LanguageCode language;
		public string font;
	}
}
