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
    /// Unity calls Start once, so each scene load logs this error once per attached instance.
    /// </summary>
    void Start() {
        Debug.LogError("Not used any more");
    }
	void UpdateList() {
        Debug.LogError("Not used any more");
    }
	void OnLanguageSelection (string language) {
        Debug.LogError("Not used any more");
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
