// Saves, languages and settings: the first-run language check, and in the garage the profile reload after another
// account signs in, the device quality lookup, the menu music, and the buttons that open the settings, profile and
// flag screens (Prefabs.Settings.cs).
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The scene before the splash (CheckLanguage loads "SplashScene"): the chooser shows until a language is chosen.</summary>
    [Scene("LanguageCheck")]
    static void LanguageCheck()
    {
        Make.UiRoot();
        new GameObject("CheckLanguage", typeof(CheckLanguage));
    }

    [SceneAddon("MainmenuGarage")]
    static void SettingsGarage()
    {
        GameObject root = GameObject.Find("UI Root") ?? Make.UiRoot();
        // GarageOnProfileChanged reloads these when UserDataCallBack on its object says the profile changed.
        GameObject init = GameObject.Find("Init") ?? Make.Obj("Init", null, typeof(GarageOnProfileChanged));
        init.AddComponent<UserDataCallBack>();
        init.AddComponent<DetectLanguageOnStart>();
        init.AddComponent<EnterNameChecker>();

        Make.Obj("QualityManager", null, typeof(QualityManager));

        var music = Make.Obj("Music", null, typeof(AudioSource), typeof(MusicManager), typeof(ControlAudioVolume)).GetComponent<MusicManager>();
        music.GetComponent<ControlAudioVolume>().audioType = ControlAudioVolume.AudioType.Music;
        music.menueMusics = new[] { "Music/Menu1", "Music/Menu2" };
        music.levelMusics = new[] { "Music/Level1" };
        music.storyMusic = new string[0];

        Make.Opener("SettingsButton", root, "SettingsGUI");
        Make.Opener("ProfilesButton", root, "ProfilesGUI");
        Make.Opener("FlagsButton", root, "FlagsGUI");
    }
}
