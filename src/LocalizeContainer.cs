/*
 * Keeps per-language snapshots of a UILabel's settings and of the object's local transform, and
 * puts back the matching snapshot when the language changes. Save records the label's current
 * state under Translations.CurrentLanguage, overwriting that language's entry or adding a new one.
 * SwitchLanguage looks up the entry for a code and copies it back onto the transform and the
 * label. OnEnable applies the current language each time the component is enabled, and
 * ExecuteInEditMode makes that happen in the editor too.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
[ExecuteInEditMode]
public class LocalizeContainer : MonoBehaviour {

	/// <summary>
	/// Entries are matched by languageCode through Find, which returns the first match, so Save and
	/// SwitchLanguage both act only on the first entry for a language.
	/// </summary>
	public List<LabelContainer> containers;
	/// <summary>
	/// Fetched lazily from the same GameObject by Save and SwitchLanguage, and both throw if no
	/// UILabel is attached.
	/// </summary>
	UILabel defaultLabel;

	// Use this for initialization
	void Awake () {
	
	}
	void Start() {
	}
	
	void OnEnable() {
		SwitchLanguage(
			Translations.CurrentLanguage);
	}
	
	[ContextMenu("Save")]
	public void Save() {
		if(defaultLabel == null) {
			defaultLabel = GetComponent<UILabel>();
		}
		if(defaultLabel == null) {
			throw new Exception("UILabel Not found on " + gameObject.name);
		}
		
		if(containers == null) {
			containers = new List<LabelContainer>();
		}
		
		// An existing entry is overwritten in place, so repeated saves keep one entry per
		// language.
		LabelContainer container = containers.Find((x) => x.languageCode == Translations.CurrentLanguage);
		if(container == null) {
			container = new LabelContainer();
		}
		container.language = ""+ Translations.CurrentLanguage;
		container.languageCode = Translations.CurrentLanguage;
		container.position = transform.localPosition;
		container.rotation = transform.localRotation;
		container.scale = transform.localScale;
		Font trueTypeFont = null;
		UIFont font = null;
		// Only one font is kept: the true-type font when set, otherwise the bitmap font, leaving
		// the other field null. SwitchLanguage checks trueTypeFont first, mirroring this choice.
		if(defaultLabel.trueTypeFont != null) {
			trueTypeFont = defaultLabel.trueTypeFont;
		}
		else {
			font = defaultLabel.font;
		}
		container.labelInfo = new LabelInfo() {
			font = font,
			trueTypeFont = trueTypeFont,
			text = defaultLabel.text,
			lineWidth = defaultLabel.lineWidth,
			lineCount = defaultLabel.maxLineCount,
			password = defaultLabel.password,
			encoding = defaultLabel.supportEncoding,
			fixArabic = defaultLabel.mFixArabic,
			fixHindi = defaultLabel.mFixHindi,
			symbols= defaultLabel.symbolStyle,
			effect = defaultLabel.effectStyle,
			effectColor = defaultLabel.effectColor,
			depth = defaultLabel.depth,
			pivot = defaultLabel.pivot
		};
		// Contains compares references, so only an entry created just above is appended.
		if(!containers.Contains(container)) {
			containers.Add(container);
		}
	}
	
	public void SwitchLanguage(LanguageCode code) {
		// In the editor, an object with no parent yet does not switch now; the coroutine retries
		// after a short delay.
		if (!Application.isPlaying) {
			if (transform.parent == null) {
				StartCoroutine(swtchAfter(.1f, code));
				return;
			}
		}
		if(containers == null) {
			return;
		}
		if(defaultLabel == null) {
			defaultLabel = GetComponent<UILabel>();
		}
		if(defaultLabel == null) {
			throw new Exception("UILabel Not found on " + gameObject.name);
		}
		LabelContainer container = containers.Find((x) => x.languageCode == code);
		// In play mode a missing language falls back to the EN entry, and nothing is applied if
		// that is missing too. In the editor nothing is applied.
		if(container == null) {
			Debug.LogError(" Not found on " + gameObject.name);

			if(Application.isPlaying) {
				container = containers.Find((x) => x.languageCode == LanguageCode.EN);
				if(container == null) {
					return;
				}
			}
			else {
				return;
			}
		}
		
		transform.localPosition = container.position;
		transform.localRotation = container.rotation;
		transform.localScale = container.scale;
		if(container.labelInfo.trueTypeFont != null) {
			defaultLabel.trueTypeFont = container.labelInfo.trueTypeFont;
		}
		else {
			defaultLabel.font = container.labelInfo.font;
		}
		// For HI the stored text goes through utiles.ToHindi before display, while other languages
		// show it unchanged.
		if(code == LanguageCode.HI) {
			defaultLabel.text = utiles.ToHindi(container.labelInfo.text);
		}
		else {
			defaultLabel.text = container.labelInfo.text;
		}
		defaultLabel.lineWidth = container.labelInfo.lineWidth;
		defaultLabel.maxLineCount = container.labelInfo.lineCount;
		defaultLabel.password = container.labelInfo.password;
		defaultLabel.mFixArabic = container.labelInfo.fixArabic;
		defaultLabel.mFixHindi = container.labelInfo.fixHindi;
		defaultLabel.supportEncoding = container.labelInfo.encoding;
		defaultLabel.symbolStyle = container.labelInfo.symbols;
		defaultLabel.effectStyle = container.labelInfo.effect;
		defaultLabel.effectColor = container.labelInfo.effectColor;
		defaultLabel.depth = container.labelInfo.depth;
		defaultLabel.pivot = container.labelInfo.pivot;
	}

	/// <summary>
	/// Waits 0.1 seconds, then calls SwitchLanguage again, which can schedule another wait if the
	/// object still has no parent.
	/// </summary>
	IEnumerator swtchAfter(float sec, LanguageCode code) {
		yield return new WaitForSeconds(.1f);
		SwitchLanguage(code);
	}
	
	/// <summary>
	/// Returns an empty string when no entry matches the current language.
	/// </summary>
	public string DefaultValue() {
		if(containers.Count == 0) {
			return string.Empty;
		}
		LabelContainer container = containers.Find((x) => x.languageCode == Translations.CurrentLanguage);
		if(container != null) {
			return container.labelInfo.text;
		}
		return string.Empty;
	}
}
