using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LanguageTests : IDisposable
{
    public void Dispose() { Translations.CurrentLanguage = LanguageCode.EN; }

    static void Choose(GameObject popup, string language)
    {
        UICamera.Click(popup);
        World.Frames(1);
        UICamera.Click(popup.transform.Find("List/" + language).gameObject);
        World.Frames(2);
    }

    [Fact]
    public void TheFirstRunAsksTheLanguageSavesItAndGoesOnToTheSplash()
    {
        World.Reset();
        Translations.CurrentLanguage = LanguageCode.EN;
        World.Load("LanguageCheck");
        World.Frames(5);
        Assert.Equal("LanguageCheck", Engine.LoadedLevelName);
        GameObject popup = GameObject.Find("select_language_gui(Clone)/Language");
        Assert.Equal("EN", popup.GetComponentInChildren<UILabel>().text);
        Assert.Equal(Translations.Languages, popup.GetComponent<UIPopupList>().items);

        Choose(popup, "AR");
        Assert.Equal("SplashScene", Engine.LoadedLevelName);
        Assert.Equal((int)LanguageCode.AR, PlayerPrefs.GetInt("Language"));
        Assert.Equal(1, PlayerPrefs.GetInt("LanguageSelected" + GameConfig.bundleVersion));

        World.Load("LanguageCheck");
        Assert.Equal("SplashScene", Engine.LoadedLevelName);
        Assert.Null(GameObject.Find("select_language_gui(Clone)"));
    }

    [Fact]
    public void ALanguageChosenInTheSettingsReachesTheScreensLabels()
    {
        World.Reset();
        Translations.CurrentLanguage = LanguageCode.EN;
        World.Load("MainmenuGarage");
        UICamera.Click(GameObject.Find("UI Root/SettingsButton"));
        World.Frames(2);
        var title = GameObject.Find("UI Root/SettingsGUI/Title").GetComponent<UILabelDynamic>();
        Assert.Equal("Settings", title.Label.text);
        Assert.False(title.Label.mFixArabic);
        // A plain label laid out per language by LocalizeContainer.
        var back = GameObject.Find("UI Root/SettingsGUI/Back/Label");
        var layout = back.AddComponent<LocalizeContainer>();
        layout.containers = new List<LabelContainer> { Layout(LanguageCode.EN, 0f, UIWidget.Pivot.Left), Layout(LanguageCode.AR, 200f, UIWidget.Pivot.Right) };

        Choose(GameObject.Find("UI Root/SettingsGUI/Language"), "AR");
        Assert.Equal(LanguageCode.AR, Translations.CurrentLanguage);
        Assert.Equal("AR", GameObject.Find("UI Root/SettingsGUI/Language/Label").GetComponent<UILabel>().text);
        Assert.True(title.Label.mFixArabic);
        var news = new GameObject("News", typeof(UILabel)).GetComponent<UILabel>();
        UILabelSkin skin = ScriptableObject.CreateInstance<UILabelSkin>();
        skin.type = UILabelSkin.Type.Localization;
        skin.fonts = new[] { new UILabelSkin.FontsAtlas { language = LanguageCode.AR, font = "Main" } };
        skin.AssignDataToLabel(news, "Soccer Arena", "");
        Assert.True(news.mFixArabic);
        Assert.Equal("ملعب كرة القدم", news.text);
        Assert.Equal("الإعدادات", title.Label.text);
        Assert.Equal(UIWidget.Pivot.Right, back.GetComponent<UILabel>().pivot);
        Assert.Equal(200f, back.transform.localPosition.x);
        Assert.Equal("Back", back.GetComponent<UILabel>().text);

        // A language with no layout of its own falls back to the English one.
        Choose(GameObject.Find("UI Root/SettingsGUI/Language"), "RU");
        Assert.Equal(0f, back.transform.localPosition.x);
        Assert.Equal("Настройки", title.Label.text);
        Assert.False(GameObject.Find("UI Root/SettingsGUI/Language").GetComponent<UIPopupList>().isOpen);
    }

    static LabelContainer Layout(LanguageCode code, float x, UIWidget.Pivot pivot)
    {
        return new LabelContainer { languageCode = code, position = new Vector3(x, 0, 0), rotation = Quaternion.identity, scale = Vector3.one, labelInfo = new LabelInfo { text = "Back", pivot = pivot, fixArabic = code == LanguageCode.AR } };
    }

    [Fact]
    public void KeysAndSentencesAreLookedUpInTheTable()
    {
        World.Reset();
        Assert.Equal("لا يكفي المال", Translations.Get("Not Enough Money", LanguageCode.AR));
        Assert.Equal("Сложно", Translations.Get("Hard", LanguageCode.RU));
        Assert.Equal("Свободный режим 3", Translations.Get("_tFree Modet_ _s3s_", LanguageCode.RU));
        Assert.Equal("2 Готов Отмена", Translations.Get("_s2s_ Ready _tCancelt_", LanguageCode.RU));
        Assert.Equal("Points : 40", Translations.Get("Points : 40", LanguageCode.EN));
        Assert.Equal("موافق", Translations.Translate("OK", LanguageCode.AR));
        Assert.Equal("OK", Translations.Translate("ОК", LanguageCode.EN));
        Assert.Equal("Points : 40", Translations.Translate("Points : 40", LanguageCode.AR));
    }

    [Fact]
    public void ALocalizedTextureLoadsTheCurrentLanguagesFileAndFollowsItsLayout()
    {
        World.Reset();
        Translations.CurrentLanguage = LanguageCode.EN;
        var go = new GameObject("Logo", typeof(UITexture));
        var tex = go.AddComponent<UITextureDynamic>();
        tex.localize = true;
        tex.File = "logo";
        var layout = go.AddComponent<TextureLocalizeContainer>();
        layout.containers = new List<TextureContainer> { new TextureContainer { languageCode = LanguageCode.AR, file = "logo_ar", scale = Vector3.one * 2, rotation = Quaternion.identity, color = Color.white } };
        Assert.Equal("logo", tex.Texture.material.mainTexture.name);

        Translations.SwitchLanguageTo(LanguageCode.AR);
        Assert.Equal("logo_ar", tex.File);
        Assert.Equal(2f, go.transform.localScale.x);
        Assert.Equal("logo_ar", tex.Texture.material.mainTexture.name);
    }
}
