using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add a UIPopupList whenever this component is added, and blocks
/// removing that list while this stays attached.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
    UIPopupList mList;

    /// <summary>
    /// Lists the table's languages with the current one selected, then listens for the choice (set
    /// after the list, so showing the current language is not taken as a choice).
    /// </summary>
    void Start() {
        mList = GetComponent<UIPopupList>();
        UpdateList();
        mList.eventReceiver = gameObject;
        mList.functionName = "OnLanguageSelection";
    }
	void UpdateList() {
        mList.items.Clear();
        mList.items.AddRange(Translations.Languages);
        mList.selection = Translations.CurrentLanguage.ToString();
    }
	/// <summary>
	/// Switches and saves the language and marks it chosen for this version (the mark CheckLanguage
	/// reads); on the first-run chooser the game then goes on to the splash.
	/// </summary>
	void OnLanguageSelection (string language) {
        Translations.SwitchLanguageTo((LanguageCode)System.Enum.Parse(typeof(LanguageCode), language));
        PlayerPrefs.SetInt("LanguageSelected" + GameConfig.bundleVersion, 1);
        PlayerPrefs.Save();
        if (FindObjectOfType(typeof(CheckLanguage)) != null)
            Application.LoadLevel("SplashScene");
    }
}

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection2")]
public class LanguageSelection2 : MonoBehaviour
{
    UIPopupList mList;

    /// <summary>
    /// Logged as an error so any scene still holding this component shows up in the console.
    /// </summary>
    void Start() {
        Debug.LogError("THIS IS USED");
    }
}
