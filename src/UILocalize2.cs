using UnityEngine;

/// <summary>
/// Shows the current language's text for key on the object's UILabel, at start and on each
/// "OnLocalize" (sent after the language changes). An empty key uses the label's first text.
/// </summary>
public class UILocalize2 : MonoBehaviour
{
	public string key;

	void Start()
	{
		OnLocalize();
	}

	public void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null)
			return;
		if (string.IsNullOrEmpty(key))
			key = label.text;
		if (!string.IsNullOrEmpty(key))
			label.text = Translations.Get(key);
	}
}
