/*
 * Loads the splash scene once a language choice is recorded, and otherwise shows the language
 * picker prefab.
 */
using UnityEngine;

public class CheckLanguage : MonoBehaviour {

    void Start() {
        string languageSelectedKey = "LanguageSelected" + GameConfig.bundleVersion;
        // The key includes the bundle version, so each new version asks again.
        bool languageSelected = PlayerPrefs.GetInt(languageSelectedKey) == 1;

        if (languageSelected) {
            Application.LoadLevel("SplashScene");
        } else {
            GameObject chooseLanguageGUI = Resources.Load<GameObject>("select_language_gui");
            Instantiate(chooseLanguageGUI);
        }
    }
}
