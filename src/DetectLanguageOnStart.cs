using UnityEngine;

public class DetectLanguageOnStart : MonoBehaviour
{
    /// <summary>
    /// Applies the saved language (English when none is saved) to the screen; GarageOnProfileChanged
    /// calls it again after a profile change.
    /// </summary>
    public void Start() { Translations.SwitchLanguageTo(Translations.CurrentLanguage); }
}
