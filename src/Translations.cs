using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;

/// <summary>
/// поддерживаемые языки:
/// un - null
/// aa - Afar
/// ab - Abkhazian
/// af - Afrikaans
/// am - Amharic
/// ar - Arabic
/// as - Assamese
/// ay - Aymara
/// az - Azerbaijani
/// ba - Bashkir
/// be - Byelorussian
/// bg - Bulgarian
/// bh - Bihari
/// bi - Bislama
/// bn - Bengali
/// bo - Tibetan
/// br - Breton
/// ca - Catalan
/// co - Corsican
/// cs - Czech
/// cy - Welch
/// da - Danish
/// de - German
/// dz - Bhutani
/// el - Greek
/// en - English
/// eo - Esperanto
/// es - Spanish
/// et - Estonian
/// eu - Basque
/// fa - Persian
/// fi - Finnish
/// fj - Fiji
/// fo - Faeroese
/// fr - French
/// fy - Frisian
/// ga - Irish
/// gd - Scots Gaelic
/// gl - Galician
/// gn - Guarani
/// gu - Gujarati
/// ha - Hausa
/// hi - Hindi
/// iw - Hebrew
/// hr - Croatian
/// hu - Hungarian
/// hy - Armenian
/// ia - Interlingua
///  id - Indonesian
/// ie - Interlingue
/// ik - Inupiak
/// in - former Indonesian
/// is - Icelandic
/// it - Italian
/// iu - Inuktitut (Eskimo)
/// ja - Japanese
/// ji - DEPRECATED - former Yiddish
/// jw - Javanese
/// ka - Georgian
/// kk - Kazakh
/// kl - Greenlandic
/// km - Cambodian
/// kn - Kannada
/// ko - Korean
/// ks - Kashmiri
/// ku - Kurdish
/// ky - Kirghiz
/// la - Latin
/// ln - Lingala
/// lo - Laothian
/// lt - Lithuanian
/// lv - Latvian, Lettish
/// mg - Malagasy
/// mi - Maori
/// mk - Macedonian
/// ml - Malayalam
/// mn - Mongolian
/// mo - Moldavian
/// mr - Marathi
/// ms - Malay
/// mt - Maltese
/// my - Burmese
/// na - Nauru
/// ne - Nepali
/// nl - Dutch (Standard)
/// nl_be - Dutch (Belgium)
/// no - Norwegian
/// oc - Occitan
/// om - (Afan) Oromo
/// or - Oriya
/// pa - Punjabi
/// pl - Polish
/// ps - Pashto
/// pt - Portuguese
/// qu - Quechua
/// rm - Rhaeto-Romance
/// rn - Kirundi
/// ro - Romanian
/// ro_mo - Romanian(Republic of Moldova)
/// ru - Russian
/// ru_mo - Russian(Republic of Moldova)
/// rw - Kinyarwanda
/// sa - Sanskrit
/// sd - Sindhi
/// sg - Sangro
/// sh - Serbo-Croatian
/// si - Singhalese
/// sk - Slovak
/// sl - Slovenian
/// sm - Samoan
/// sn - Shona
/// so - Somali
/// sq - Albanian
/// sr - Serbian
/// ss - Siswati
/// st - Sesotho
/// su - Sudanese
/// sv - Swedish
/// sv_fi - Swedish(finland)
/// sw - Swahili
/// ta - Tamil
/// te - Tegulu
/// tg - Tajik
/// th - Thai
/// ti - Tigrinya
/// tk - Turkmen
/// tl - Tagalog
/// tn - Setswana
/// to - Tonga
/// tr - Turkish
/// ts - Tsonga
/// tt - Tatar
/// tw - Twi
/// ug - Uigur
/// uk - Ukrainian
/// ur - Urdu
/// uz - Uzbek
/// vi - Vietnamese
/// vo - Volapuk
/// wo - Wolof
/// xh - Xhosa
/// yi - Yiddish
/// yo - Yoruba
/// za - Zhuang
/// zh - Chinese Simplified
/// zh_tw - Chinese Traditional
/// zh_hk - Chinese(Hong Kong SAR)
/// zh_cn - Chinese(PRC)
/// zh_sg - Chinese(Singapore)
/// </summary>
public enum LanguageCode
{
	N = 0,
	AA,
	AB,
	AF,
	AM,
	AR,
	AS,
	AY,
	AZ,
	BA,
	BE,
	BG,
	BH,
	BI,
	BN,
	BO,
	BR,
	CA,
	CO,
	CS,
	CY,
	DA,
	DE,
	DZ,
	EL,
	EN,
	EO,
	ES,
	ET,
	EU,
	FA,
	FI,
	FJ,
	FO,
	FR,
	FY,
	GA,
	GD,
	GL,
	GN,
	GU,
	HA,
	HI,
	HE,
	HR,
	HU,
	HY,
	IA,
	ID,
	IE,
	IK,
	IN,
	IS,
	IT,
	IU,
	IW,
	JA,
	JI,
	JW,
	KA,
	KK,
	KL,
	KM,
	KN,
	KO,
	KS,
	KU,
	KY,
	LA,
	LN,
	LO,
	LT,
	LV,
	MG,
	MI,
	MK,
	ML,
	MN,
	MO,
	MR,
	MS,
	MT,
	MY,
	NA,
	NE,
	NL,
	NL_BE,
	NO,
	OC,
	OM,
	OR,
	PA,
	PL,
	PS,
	PT,
	QU,
	RM,
	RN,
	RO,
	RO_MO,
	RU,
	RU_MO,
	RW,
	SA,
	SD,
	SG,
	SH,
	SI,
	SK,
	SL,
	SM,
	SN,
	SO,
	SQ,
	SR,
	SS,
	ST,
	SU,
	SV,
	SV_FI,
	SW,
	TA,
	TE,
	TG,
	TH,
	TI,
	TK,
	TL,
	TN,
	TO,
	TR,
	TS,
	TT,
	TW,
	UG,
	UK,
	UR,
	UZ,
	VI,
	VO,
	WO,
	XH,
	YI,
	YO,
	ZA,
	ZH,
	ZH_TW,
	ZH_HK,
	ZH_CN,
	ZH_SG,
	ZU
}

public static class Translations
{
	/// <summary>
	/// The table loads on first use of the class, so a missing asset only logs an error and leaves
	/// every lookup returning the key.
	/// </summary>
	static Translations()
	{
		Initialize();
	}

	#region Private
	class SubTranslate
	{
		public string text;
		public bool translate;
	}

    #region CSV
    //разбиение строки на список
    //строка разделяется на список строк по '_n_'
    //каждая из них разделяется ещё на список строк по '_,_'
    static List<List<string>> fromString(string csvText)
    {
        List<List<string>> result = new List<List<string>>();
		
		// Rows are split on "_n_" and cells on "_,_", not on newlines or commas.
		string[] lines = csvText.Split(new string[] {"_n_"}, StringSplitOptions.None);
		for (int j = 0; j < lines.Length; j++)
		{
            List<string> portion = new List<string>();
			string[] values = lines[j].Split(new string[]
			{
				"_,_"
			}, StringSplitOptions.None);
			portion.AddRange(values);
			result.Add(portion);
		}

		return result;
	}
	#endregion
	#endregion
	
	#region Properties
	static Dictionary<string, Translation> translations = new Dictionary<string, Translation>();
	
	public class Translation
	{
		public string key;
        public string[] translations;
	}
	
	/// <summary>
	/// N means not yet read from PlayerPrefs.
	/// </summary>
	static LanguageCode currentLanguage = LanguageCode.N;

	public static LanguageCode CurrentLanguage
	{
		get
		{
			// Missing preference defaults to EN and saves it; a stored invalid int is cast
			// unchecked.
			if (currentLanguage == LanguageCode.N)
			{
				int code = UnityEngine.PlayerPrefs.GetInt("Language", -1);
				if (code == -1)
				{
					currentLanguage = LanguageCode.EN;
					code = (int)currentLanguage;

					UnityEngine.PlayerPrefs.SetInt("Language", code);
					UnityEngine.PlayerPrefs.Save();
				}
				else
				{
					currentLanguage = (LanguageCode)code;
				}
			}
			return currentLanguage;
		}
		set
		{
			// updated is computed but nothing reads it.
			bool updated = currentLanguage != value;
			currentLanguage = value;
			int codeid = (int)currentLanguage;
			UnityEngine.PlayerPrefs.SetInt("Language", codeid);
			UnityEngine.PlayerPrefs.Save();
		}
	}

	static string[] languages = null;
	public static string[] Languages
	{
		get
		{
			if (languages == null)
			{
                // Column order in the table: index 0, 1, 2 map to these names; Translation arrays
                // have this length.
                languages = new string[3] { "EN", "AR", "RU" };
            }

			return languages;
		}
	}

	public static Dictionary<string, Translation> Dictionary
	{
		get
		{
			return translations;
		}
	}

	static Dictionary<string, string> keys = new Dictionary<string, string>();
    #endregion
    
    #region Methods
    //инициализация
    /// <summary>
    ///     Initialize this instance.
    /// </summary>
    public static void Initialize()
    {
        translations.Clear();

        TextAsset asset = Resources.Load<TextAsset>("Translations");
        if (asset == null)
        {
            Debug.LogError("language asset not found");
            return;
        }

        string text = asset.text;
        List<List<string>> list = fromString(text);
        for (int i = 0; i < list.Count; i++)
        {
            List<string> current = list[i];
            // A row needs the key and at least one translation.
            if (current.Count <= 1)
                continue;

            // The escape "\n" is turned into a real newline before the key is trimmed.
            string key = current[0].Replace("\\n", "\n");

            if (string.IsNullOrEmpty(key))
                continue;

            key = key.Trim();

            Translation old = null;
            // Duplicate keys keep the first row and log an error.
            if (translations.TryGetValue(key, out old))
            {
                Debug.LogError("Translations for " + key + " already exists");
            }
            else
            {
                Translation translation = new Translation();
                translation.translations = new string[Languages.Length];

                translations[key] = translation;

                if (current.Count > 1)
                {
                    translation.translations[0] = current[1];
                    // keys maps the raw key cell and each translation column's text to the
                    // trimmed key.
                    keys[current[0]] = key;
                }
                if (current.Count > 2)
                {
                    translation.translations[1] = current[2];
                    keys[current[1]] = key;
                }
                if (current.Count > 3)
                {
                    translation.translations[2] = current[3];
                    keys[current[2]] = key;
                    keys[current[3]] = key;
                }
            }
        }

        #region ReadableLanguageList
        readableLanguage.Clear();
		readableLanguage[LanguageCode.N] = "null";
		readableLanguage[LanguageCode.AA] = "Afar";
		readableLanguage[LanguageCode.AB] = "Abkhazian";
		readableLanguage[LanguageCode.AF] = "Afrikaans";
		readableLanguage[LanguageCode.AM] = "Amharic";
		readableLanguage[LanguageCode.AR] = "Arabic";
		readableLanguage[LanguageCode.AS] = "Assamese";
		readableLanguage[LanguageCode.AY] = "Aymara";
		readableLanguage[LanguageCode.AZ] = "Azerbaijani";
		readableLanguage[LanguageCode.BA] = "Bashkir";
		readableLanguage[LanguageCode.BE] = "Byelorussian";
		readableLanguage[LanguageCode.BG] = "Bulgarian";
		readableLanguage[LanguageCode.BH] = "Bihari";
		readableLanguage[LanguageCode.BI] = "Bislama";
		readableLanguage[LanguageCode.BN] = "Bengali";
		readableLanguage[LanguageCode.BO] = "Tibetan";
		readableLanguage[LanguageCode.BR] = "Breton";
		readableLanguage[LanguageCode.CA] = "Catalan";
		readableLanguage[LanguageCode.CO] = "Corsican";
		readableLanguage[LanguageCode.CS] = "Czech";
		readableLanguage[LanguageCode.CY] = "Welch";
		readableLanguage[LanguageCode.DA] = "Danish";
		readableLanguage[LanguageCode.DE] = "German";
		readableLanguage[LanguageCode.DZ] = "Bhutani";
		readableLanguage[LanguageCode.EL] = "Greek";
		readableLanguage[LanguageCode.EN] = "English";
		readableLanguage[LanguageCode.EO] = "Esperanto";
		readableLanguage[LanguageCode.ES] = "Spanish";
		readableLanguage[LanguageCode.ET] = "Estonian";
		readableLanguage[LanguageCode.EU] = "Basque";
		readableLanguage[LanguageCode.FA] = "Persian";
		readableLanguage[LanguageCode.FI] = "Finnish";
		readableLanguage[LanguageCode.FJ] = "Fiji";
		readableLanguage[LanguageCode.FO] = "Faeroese";
		readableLanguage[LanguageCode.FR] = "French";
		readableLanguage[LanguageCode.FY] = "Frisian";
		readableLanguage[LanguageCode.GA] = "Irish";
		readableLanguage[LanguageCode.GD] = "Scots Gaelic";
		readableLanguage[LanguageCode.GL] = "Galician";
		readableLanguage[LanguageCode.GN] = "Guarani";
		readableLanguage[LanguageCode.GU] = "Gujarati";
		readableLanguage[LanguageCode.HA] = "Hausa";
		readableLanguage[LanguageCode.HI] = "Hindi";
		readableLanguage[LanguageCode.HE] = "Hebrew";
		readableLanguage[LanguageCode.HR] = "Croatian";
		readableLanguage[LanguageCode.HU] = "Hungarian";
		readableLanguage[LanguageCode.HY] = "Armenian";
		readableLanguage[LanguageCode.IA] = "Interlingua";
		readableLanguage[LanguageCode.ID] ="Indonesian";
		readableLanguage[LanguageCode.IE] = "Interlingue";
		readableLanguage[LanguageCode.IK] = "Inupiak";
		readableLanguage[LanguageCode.IN] ="former Indonesian";
		readableLanguage[LanguageCode.IS] = "Icelandic";
		readableLanguage[LanguageCode.IT] = "Italian";
		readableLanguage[LanguageCode.IU] ="Inuktitut (Eskimo)";
		readableLanguage[LanguageCode.IW] ="DEPRECATED: former Hebrew";
		readableLanguage[LanguageCode.JA] = "Japanese";
		readableLanguage[LanguageCode.JI] ="DEPRECATED: former Yiddish";
		readableLanguage[LanguageCode.JW] = "Javanese";
		readableLanguage[LanguageCode.KA] = "Georgian";
		readableLanguage[LanguageCode.KK] = "Kazakh";
		readableLanguage[LanguageCode.KL] = "Greenlandic";
		readableLanguage[LanguageCode.KM] =  "Cambodian";
		readableLanguage[LanguageCode.KN] = "Kannada";
		readableLanguage[LanguageCode.KO] = "Korean";
		readableLanguage[LanguageCode.KS] = "Kashmiri";
		readableLanguage[LanguageCode.KU] = "Kurdish";
		readableLanguage[LanguageCode.KY] = "Kirghiz";
		readableLanguage[LanguageCode.LA] = "Latin";
		readableLanguage[LanguageCode.LN] = "Lingala";
		readableLanguage[LanguageCode.LO] = "Laothian";
		readableLanguage[LanguageCode.LT] = "Lithuanian";
		readableLanguage[LanguageCode.LV] ="Latvian, Lettish";
		readableLanguage[LanguageCode.MG] = "Malagasy";
		readableLanguage[LanguageCode.MI] = "Maori";
		readableLanguage[LanguageCode.MK] = "Macedonian";
		readableLanguage[LanguageCode.ML] = "Malayalam";
		readableLanguage[LanguageCode.MN] = "Mongolian";
		readableLanguage[LanguageCode.MO] = "Moldavian";
		readableLanguage[LanguageCode.MR] = "Marathi";
		readableLanguage[LanguageCode.MS] = "Malay";
		readableLanguage[LanguageCode.MT] = "Maltese";
		readableLanguage[LanguageCode.MY] = "Burmese";
		readableLanguage[LanguageCode.NA] = "Nauru";
		readableLanguage[LanguageCode.NE] = "Nepali";
		readableLanguage[LanguageCode.NL] = "Dutch (Standard)";
		readableLanguage[LanguageCode.NL_BE] = "Dutch (Belgium)";
		readableLanguage[LanguageCode.NO] = "Norwegian";
		readableLanguage[LanguageCode.OC] = "Occitan";
		readableLanguage[LanguageCode.OM] = "(Afan) Oromo";
		readableLanguage[LanguageCode.OR] = "Oriya";
		readableLanguage[LanguageCode.PA] = "Punjabi";
		readableLanguage[LanguageCode.PL] = "Polish";
		readableLanguage[LanguageCode.PS] = "Pashto";
		readableLanguage[LanguageCode.PT] = "Portuguese";
		readableLanguage[LanguageCode.QU] = "Quechua";
		readableLanguage[LanguageCode.RM] = "Rhaeto-Romance";
		readableLanguage[LanguageCode.RN] = "Kirundi";
		readableLanguage[LanguageCode.RO] = "Romanian";
		readableLanguage[LanguageCode.RO_MO] = "Romanian (Republic of Moldova)";
		readableLanguage[LanguageCode.RU] = "Russian";
		readableLanguage[LanguageCode.RU_MO] = "Russian (Republic of Moldova)";
		readableLanguage[LanguageCode.RW] = "Kinyarwanda";
		readableLanguage[LanguageCode.SA] = "Sanskrit";
		readableLanguage[LanguageCode.SD] = "Sindhi";
		readableLanguage[LanguageCode.SG] = "Sangro";
		readableLanguage[LanguageCode.SH] = "Serbo-Croatian";
		readableLanguage[LanguageCode.SI] = "Singhalese";
		readableLanguage[LanguageCode.SK] = "Slovak";
		readableLanguage[LanguageCode.SL] = "Slovenian";
		readableLanguage[LanguageCode.SM] = "Samoan";
		readableLanguage[LanguageCode.SN] =  "Shona";
		readableLanguage[LanguageCode.SO] = "Somali";
		readableLanguage[LanguageCode.SQ] = "Albanian";
		readableLanguage[LanguageCode.SR] = "Serbian";
		readableLanguage[LanguageCode.SS] ="Siswati";
		readableLanguage[LanguageCode.ST] = "Sesotho";
		readableLanguage[LanguageCode.SU] = "Sudanese";
		readableLanguage[LanguageCode.SV] = "Swedish";
		readableLanguage[LanguageCode.SV_FI] = "Swedish (finland)";
		readableLanguage[LanguageCode.SW] =  "Swahili";
		readableLanguage[LanguageCode.TA] = "Tamil";
		readableLanguage[LanguageCode.TE] = "Tegulu";
		readableLanguage[LanguageCode.TG] = "Tajik";
		readableLanguage[LanguageCode.TH] = "Thai";
		readableLanguage[LanguageCode.TI] = "Tigrinya";
		readableLanguage[LanguageCode.TK] = "Turkmen";
		readableLanguage[LanguageCode.TL] = "Tagalog";
		readableLanguage[LanguageCode.TN] = "Setswana";
		readableLanguage[LanguageCode.TO] = "Tonga";
		readableLanguage[LanguageCode.TR] = "Turkish";
		readableLanguage[LanguageCode.TS] = "Tsonga";
		readableLanguage[LanguageCode.TT] = "Tatar";
		readableLanguage[LanguageCode.TW] = "Twi";
		readableLanguage[LanguageCode.UG] = "Uigur";
		readableLanguage[LanguageCode.UK] = "Ukrainian";
		readableLanguage[LanguageCode.UR] = "Urdu";
		readableLanguage[LanguageCode.UZ] = "Uzbek";
		readableLanguage[LanguageCode.VI] = "Vietnamese";
		readableLanguage[LanguageCode.VO] = "Volapuk";
		readableLanguage[LanguageCode.WO] = "Wolof" ;
		readableLanguage[LanguageCode.XH] = "Xhosa";
		readableLanguage[LanguageCode.YI] = "Yiddish";
		readableLanguage[LanguageCode.YO] = "Yoruba";
		readableLanguage[LanguageCode.ZA] = "Zhuang";
		readableLanguage[LanguageCode.ZH] = "Chinese Simplified";
		readableLanguage[LanguageCode.ZH_TW] = "Chinese Traditional / Chinese (Taiwan)";
		readableLanguage[LanguageCode.ZH_HK] = "Chinese (Hong Kong SAR)";
		readableLanguage[LanguageCode.ZH_CN] = "Chinese (PRC)";
		readableLanguage[LanguageCode.ZH_SG] = "Chinese (Singapore)";
		readableLanguage[LanguageCode.ZU] = "Zulu";
        #endregion
    }

    static List<SubTranslate> subTranslation = new List<SubTranslate>();

    /// <summary>
    /// Splits input at "_t" ... "t_" markers into parts to translate; with no marker the whole
    /// trimmed input becomes one part.
    /// </summary>
    static bool checkfor_t(string input, ref List<SubTranslate> subTranslation)
    {
        bool b = false;

        int left_index = -1;

        while ((left_index = input.IndexOf("_t")) != -1)
        {
            b = true;

            string l_str = input.Substring(0, left_index);
            if (!string.IsNullOrEmpty(l_str))
            {
                l_str = l_str.Trim(' ');
            }
            // Skips the two marker characters.
            input = input.Substring(left_index + 2);

            if (!string.IsNullOrEmpty(l_str))
            {
                subTranslation.Add(new SubTranslate()
                {
                    text = l_str,
                    translate = true
                });
            }

            left_index = input.IndexOf("t_");
            if (left_index != -1)
            {
                l_str = input.Substring(0, left_index);
                if (!string.IsNullOrEmpty(l_str))
                {
                    l_str = l_str.Trim(' ');
                }
                
                if (!string.IsNullOrEmpty(l_str))
                {
                    subTranslation.Add(new SubTranslate()
                    {
                        text = l_str,
                        translate = true
                    });
                }

                input = input.Substring(left_index + 2);
            }
            else
            {
                Debug.LogError("can not find t_");
            }

            if (!string.IsNullOrEmpty(input))
            {
                int next_t = input.IndexOf("_t");
                // Trailing text after the last marker is added only when no further "_t" follows.
                if (next_t == -1)
                {
                    subTranslation.Add(new SubTranslate()
                    {
                        text = input.Trim(' '),
                        translate = true

                    });
                }
            }
            
        }
        
        if (!b && !string.IsNullOrEmpty(input))
        {
            subTranslation.Add(new SubTranslate()
            {
                text = input.Trim(' '),
                translate = true

            });
        }

        return b;
    }

    /// <summary>
    /// Replaces part i with the pieces around "_s" ... "s_"; pieces inside the markers get
    /// translate false and are copied verbatim by Get.
    /// </summary>
    static bool checkfor_s(int i, ref List<SubTranslate> subTranslation)
    {
        SubTranslate st = subTranslation[i];
        subTranslation.RemoveAt(i);

        bool b = false;

        int left_index = -1;

        while ((left_index = st.text.IndexOf("_s")) != -1)
        {
            b = true;

            string l_str = st.text.Substring(0, left_index);
            if (!string.IsNullOrEmpty(l_str))
            {
                l_str = l_str.Trim(' ');
            }
            st.text = st.text.Substring(left_index + 2);

            if (!string.IsNullOrEmpty(l_str))
            {
                subTranslation.Insert(i++, new SubTranslate()
                {
                    text = l_str,
                    translate = true

                });
            }

            left_index = st.text.IndexOf("s_");
            if (left_index != -1)
            {
                l_str = st.text.Substring(0, left_index);
                if (!string.IsNullOrEmpty(l_str))
                {
                    l_str = l_str.Trim(' ');
                }
                

                if (!string.IsNullOrEmpty(l_str))
                {
                    subTranslation.Insert(i++, new SubTranslate()
                    {
                        text = l_str
                    });
                }

                st.text = st.text.Substring(left_index + 2);
            }
            else
            {
                Debug.LogError("can not find s_");
            }


        }

        if (!b)
        {
            subTranslation.Insert(i++, st);
        }
        else
        {
            if (!string.IsNullOrEmpty(st.text))
            {
                // Remaining text after the last marker takes the next position, after the pieces
                // inserted above.
                subTranslation.Insert(i++, new SubTranslate()
                {
                    text = st.text.Trim(' '),
                    translate = true

                });
            }
        }

        return b;
    }

    static void parseTranslation(string input)
    {
        subTranslation.Clear();

        checkfor_t(input, ref subTranslation);

        // Count is re-read each pass because checkfor_s inserts pieces.
        for (int i = 0; i < subTranslation.Count; i++)
        {
            checkfor_s(i, ref subTranslation);
        }
    }

    //здесь трансляция
    //ключ - английская фраза
    /// <summary>
    /// Gets the specified key.
    /// </summary>
    /// <returns>The specified key.</returns>
    /// <param name="key">Key.</param>
    public static string Get(string key)
    {
        return Get(key, CurrentLanguage);
    }

    /// <summary>
    /// Gets the specified key.
    /// </summary>
    /// <returns>The specified key.</returns>
    /// <param name="code">language code</param>
    /// <param name="key">Key.</param>
    public static string Get(string key, LanguageCode code)
    {
        // A null key throws in checkfor_t when IndexOf is called on it.
        if (!string.IsNullOrEmpty(key))
        {
            key = key.Trim(' ');
            key = key.Replace("\\n", "\n");
        }

        // subTranslation is a shared static, so Get is not reentrant or thread-safe.
        subTranslation.Clear();
        parseTranslation(key);

        string result = string.Empty;

        for (int i = 0; i < subTranslation.Count; i++)
        {
            if (subTranslation[i].translate == false)
            {
                result += subTranslation[i].text;

                if (i < subTranslation.Count - 1)
                {
                    result += " ";
                }
                continue;
            }

            Translation translation;
            if (subTranslation[i].text == "\n")
            {
                result += "\n";
            }
            else if (translations.TryGetValue(subTranslation[i].text, out translation))
            {
                // Only EN, AR and the third column (ES, or RU as Languages names it) produce
                // text; every other language appends nothing.
                switch (code)
                {
                    case LanguageCode.EN:
                        result += translation.translations[0];
                        break;
                    case LanguageCode.AR:
                        result += translation.translations[1];
                        break;
                    case LanguageCode.ES:
                    case LanguageCode.RU:
                        result += translation.translations[2];
                        break;
                    default:
                        break;
                }

                if (i < subTranslation.Count - 1)
                {
                    result += " ";
                }
            }
            else
            {
                // One unknown part makes the whole untranslated input come back unchanged.
                return key;
            }
        }

        return result;
    }

	/// <summary>
	/// Translate the specified sentece.
	/// </summary>
	/// <param name="sentece">Sentece.</param>
	public static string Translate(string sentece)
	{
		return Translate(sentece, CurrentLanguage);
	}

	/// <summary>
	/// Translate the specified sentence and sentence_code.
	/// </summary>
	/// <param name="sentence">Sentence.</param>
	/// <param name="code">Code.</param>
	public static string Translate(string sentence, LanguageCode code)
	{
		// A sentence that is not a mapped table cell comes back unchanged, as Get returns an
		// unknown key.
		string key;
		if (!keys.TryGetValue(sentence, out key))
			return sentence;
		string result = Get(key, code);

		return result;
	}

	/// <summary>
	/// Switchs the language to.
	/// </summary>
	/// <param name="code">Code.</param>
	public static void SwitchLanguageTo(LanguageCode code)
	{
        CurrentLanguage = code;

        // SendMessage reaches every component on those objects that has a SwitchLanguage method.
        LocalizeContainer[] locList = (LocalizeContainer[])GameObject.FindObjectsOfType(typeof(LocalizeContainer));
        for (int i = 0; i < locList.Length; i++)
        {
            locList[i].SendMessage("SwitchLanguage", code);
        }

        TextureLocalizeContainer[] texList = (TextureLocalizeContainer[])GameObject.FindObjectsOfType(typeof(TextureLocalizeContainer));
        for (int i = 0; i < texList.Length; i++)
        {
            texList[i].SendMessage("SwitchLanguage", code);
        }

        ResetGraphics();
        UILabelDynamic.Refresh();
    }

    public static void ResetGraphics()
    {
        UITextureDynamic[] cmp = (UITextureDynamic[])GameObject.FindObjectsOfType(typeof(UITextureDynamic));
        foreach (UITextureDynamic c in cmp)
        {
            c.Set();
        }
    }

    /// <summary>
    /// Determines if is current language the specified code.
    /// </summary>
    /// <returns><c>true</c> if is current language the specified code; otherwise, <c>false</c>.</returns>
    /// <param name="code">Code.</param>
    public static bool IsCurrentLanguage(LanguageCode code)
	{
		return CurrentLanguage == code;
	}
	#endregion

	#region LangCodeExtension
	static Dictionary<LanguageCode, string> readableLanguage = new Dictionary<LanguageCode, string>();
	/// <summary>
	/// Falls back to the enum name when no readable name is set, including before Initialize has
	/// filled the table.
	/// </summary>
	public static string GetReadableName(this LanguageCode _this)
	{
		string result = string.Empty;
        if (readableLanguage.TryGetValue(_this, out result))
        {
            return result;
        }
		
		return _this.ToString();
	}
	#endregion
}
