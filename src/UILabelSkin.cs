/*
 * Holds a reusable label style as a ScriptableObject asset and applies it to a UILabel.
 * AssignDataToLabel picks a font name for the skin's fixed language or, when that is unset, for
 * the current translation language. It loads that font from a Resources path built from the theme
 * and resolution preferences. It then fills the label text according to the skin's type: a
 * translation key, literal text, or a stored string or integer preference. Last, it copies effect,
 * colors, password flag, line limits and pivot onto the label. When no font name is found nothing
 * is applied; when the font fails to load only the Arabic flag is set.
 */
using UnityEngine;

public class UILabelSkin : ScriptableObject
{
    public enum Type
    {
        None = 0,
        Localization = 1,
        PlayerPrefInt = 2,
        PlayerPrefString = 3,
        /// <summary>
        /// Takes the value 4. AssignDataToLabel has no branch for it, so a skin of this type leaves
        /// the label text as it was.
        /// </summary>
        GameSettings
    }

    public enum Effect
    {
        None = 0,
        Shadow = 1,
        Outline = 2
    }

    public Type type = Type.None;
    /// <summary>
    /// Pairs a language with a font asset name that is resolved under the theme and resolution
    /// folders.
    /// </summary>
    [System.Serializable]
    public class FontsAtlas
    {
        public LanguageCode language;
        public string font;
    }
    /// <summary>
    /// Searched in order by getFont; the first entry doubles as the fallback for languages with no
    /// entry of their own.
    /// </summary>
    public FontsAtlas[] fonts;
    private FontsAtlas[] oldFonts;
    /// <summary>
    /// When this holds the enum's zero value, AssignDataToLabel follows
    /// Translations.CurrentLanguage instead of a fixed language.
    /// </summary>
    [SerializeField]
    private LanguageCode _language = LanguageCode.N;
    [SerializeField]
    private Effect _effect = Effect.None;
    [SerializeField]
    private Color _effectColor = Color.black;
    [SerializeField]
    private Color _color = Color.white;
    public LanguageCode language
    {
        set { _language = value; }
        get { return _language; }
    }
    public Effect effect
    {
        set
        {
            if (_effect != value)
            {
                _effect = value;
            }
        }
        get { return _effect; }
    }
    public Color effectColor { set { _effectColor = value; } get { return _effectColor; } }
    public Color color
    {
        set
        {
            if (_color != value)
            {
                _color = value;
            }
        }
        get { return _color; }
    }


    public bool password = false;
    public float lineWidth = 0;
    public int lineCount = 0;
    public bool DoTranslate = true;

    [SerializeField]
    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
    [SerializeField]
    public bool FixArabic = false;
    public UIWidget.Pivot Pivot { get { return pivot; } }

    /// <summary>
    /// Returns the font of the first entry whose language matches. Otherwise it returns the first
    /// entry's font, and an empty string when the array is null or empty. Example: entries {EN, AR}
    /// asked for FR yield the EN font.
    /// </summary>
    private string getFont(LanguageCode code)
    {
        if (fonts == null) return string.Empty;
        for (int i = 0; i < fonts.Length; i++)
        {
            if (fonts[i].language == code)
            {
                return fonts[i].font;
            }
        }
        if (fonts.Length > 0)
        {
            return fonts[0].font;
        }
        return string.Empty;
    }

    public void AssignDataToLabel(UILabel label, string textKey, string defaultValue)
    {
        LanguageCode currentLanguage = Translations.CurrentLanguage;
    
        string fontFile = string.Empty;
        if (_language == 0)
        {
            fontFile = getFont(currentLanguage);
        }
        else
        {
            fontFile = getFont(_language);
        }

        // Returning here leaves the label completely untouched, including its text and colors.
        if (fontFile == string.Empty)
        {
            return;
        }

        // Preferences choose the folder, defaulting to theme1 and HD, so fontFile "main" loads
        // from "theme1/HD/main".
        string theme = EncryptedPlayerPrefs.GetString("gui_theme", "theme1");
        string res = EncryptedPlayerPrefs.GetString("gui_theme_reselution", "HD");

        label.mFixArabic = FixArabic;
        string font = theme + "/" + res + "/" + fontFile;


        UIFont uifont = (UIFont)Resources.Load(font, typeof(UIFont));

        if (uifont != null)
        {
            label.font = uifont;


            // A Localization skin with an empty key matches none of the later branches, so the
            // label text stays unchanged.
            if (type == UILabelSkin.Type.Localization && textKey != string.Empty)
            {
                // The |= keeps Arabic shaping on if FixArabic already enabled it, and adds it
                // whenever the current language is AR.
                label.mFixArabic |= Translations.CurrentLanguage == LanguageCode.AR;
                label.text = Translations.Get(textKey);
            }
            else
                if (type == Type.None)
                {
                    label.text = textKey;
                }
                else
                    if (type == Type.PlayerPrefString)
                    {
                        label.text = PlayerPrefsWrapper.GetString(textKey, string.Empty);
                        if (label.text == string.Empty)
                        {
                            label.text = defaultValue;
                        }
                    }
                    else
                        if (type == Type.PlayerPrefInt)
                        {
                            // -1 serves as the missing marker, so a stored -1 is treated as
                            // absent. Example: stored -1 with default "5" shows "5". With no
                            // default, the label is emptied. int.Parse throws FormatException for
                            // a non-numeric default.
                            int d = PlayerPrefsWrapper.GetInt(textKey, -1);
                            if (d == -1 && defaultValue != string.Empty)
                            {
                                label.text = int.Parse(defaultValue).ToString();
                            }
                            else
                                if (d != -1)
                                {
                                    label.text = d.ToString();
                                }
                                else
                                    label.text = string.Empty;
                        }
            label.effectStyle = (UILabel.Effect)effect;
            label.effectColor = effectColor;
            label.color = color;
            label.password = password;

            label.lineWidth = lineWidth;
            label.maxLineCount = lineCount;

            label.pivot = pivot;
        }

        // Reached only after getFont returned a name, which requires fonts to be non-null.
        oldFonts = new FontsAtlas[fonts.Length];

    }


}
