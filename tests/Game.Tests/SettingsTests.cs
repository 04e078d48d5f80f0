/*
 * Tests the settings and flag screens of the garage menu, working them through clicks and key
 * presses on sliders and then checking both the widgets shown and the saved preferences after the
 * screen is closed and reopened. Garage resets the world and preferences, selects a profile and
 * loads the garage scene. Open clicks a button under UI Root and stores the screen it finds in the
 * static field screen. Part, Click, Nudge, Shown and Close all resolve their paths against that
 * field, so Open must run before them. One test instead serves a device-quality reply and checks
 * the graphics tier the screens pick.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Set only by Open, so after a scene reload it points at the old screen until Open runs again.
    /// </summary>
    static GameObject screen;

    static void Garage()
    {
        World.Reset();
        // Deleting all preferences makes the screens show their defaults, so each test starts from
        // the same values.
        PlayerPrefsWrapper.DeleteAll();
        PlayerPrefsWrapper.SelectProfile("Profile1");
        World.Load("MainmenuGarage");
        World.Frames(2);
    }

    /// <summary>
    /// Both defaults open the settings screen, and the flags test passes its own button and screen
    /// names.
    /// </summary>
    static GameObject Open(string button = "SettingsButton", string name = "SettingsGUI")
    {
        UICamera.Click(GameObject.Find("UI Root/" + button));
        World.Frames(2);
        // The result may be null if the screen didn't appear, and Part or Click then throws.
        return screen = GameObject.Find("UI Root/" + name);
    }

    static void Close()
    {
        UICamera.Click(screen.transform.Find("Back").gameObject);
        World.Frames(2);
    }

    static GameObject Part(string path) { return screen.transform.Find(path).gameObject; }

    static void Click(string path) { UICamera.Click(Part(path)); World.Frames(1); }

    static void Nudge(string slider, KeyCode key, int times)
    {
        // The slider is selected first, so the arrow keys act on it; for example, two RightArrow
        // presses take MusicVolume to 0.7 in the volume test.
        UICamera.Select(Part(slider));
        for (int i = 0; i < times; i++) UICamera.Key(key);
        World.Frames(1);
    }

    /// <summary>
    /// A missing path and an inactive object both count as not shown, so this also checks that
    /// widgets are absent.
    /// </summary>
    static bool Shown(string path) { Transform t = screen.transform.Find(path); return t != null && t.gameObject.activeInHierarchy; }

    [Fact]
    public void TheControlSchemeCyclesIsSavedAndMarkedOnTheSettingsScreen()
    {
        Garage();
        Open();
        Assert.True(Shown("Controls/Steering/Selected"));
        Click("ControlType");
        Assert.Equal("Accelerometer", RelayGUIInput.GetControllerType());
        Assert.True(Shown("Controls/Accelerometer/Selected"));
        Assert.False(Shown("Controls/Steering/Selected"));
        // Four clicks from Steering bring the label back to Steering, so the cycle holds four
        // schemes, and the two clicks after that land on Keyboard.
        Click("ControlType");
        Click("ControlType");
        Click("ControlType");
        Assert.Equal("Steering", Part("ControlType/Label").GetComponent<UILabel>().text);
        Click("ControlType");
        Click("ControlType");
        Close();
        // Reopening shows the scheme read back from what was saved, not a value kept by the closed
        // screen.
        Open();
        Assert.Equal("Keyboard", Part("ControlType/Label").GetComponent<UILabel>().text);
        Assert.True(Shown("Controls/Keyboard/Selected"));
    }

    [Fact]
    public void CheckboxesAndSensitivitiesComeBackWhenTheScreenReopens()
    {
        Garage();
        Open();
        // StableSensitivity is hidden until Stability is checked.
        Assert.False(Shown("StableSensitivity"));
        Click("Stability");
        Assert.True(Shown("StableSensitivity"));
        Click("Vibration");
        Click("FlipControl");
        Nudge("SteeringSensitivity", KeyCode.LeftArrow, 2);
        Nudge("StableSensitivity", KeyCode.LeftArrow, 3);
        Close();
        Open();
        Assert.True(Shown("Stability/Checked"));
        Assert.True(Shown("StableSensitivity"));
        // One click clears Vibration, so it starts out checked.
        Assert.False(Shown("Vibration/Checked"));
        Assert.True(Shown("FlipControl/Checked"));
        Assert.Equal(0.3f, Part("SteeringSensitivity").GetComponent<UISlider>().sliderValue, 3);
        Assert.Equal(0.7f, Part("StableSensitivity").GetComponent<UISlider>().sliderValue, 3);
        Assert.Equal("true", PlayerPrefsWrapper.GetString("CarStability"));
        Assert.Equal("true", PlayerPrefsWrapper.GetString("ControlFlip"));
    }

    [Fact]
    public void VolumesReachTheMusicAndAreRestoredOnReopening()
    {
        Garage();
        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        World.Frames(5);
        Assert.StartsWith("Menu", music.clip.name);
        Open();
        Nudge("MusicVolume", KeyCode.RightArrow, 2);
        Assert.Equal(0.7f, music.volume, 3);
        Assert.Equal(0.7f, Settings.MusicVolume, 3);
        // The master slider sets the effects volume, saved under the key the screen reads back.
        Nudge("MasterVolume", KeyCode.LeftArrow, 8);
        Assert.Equal(0.2f, Settings.SFXVolume, 3);
        Assert.Equal(0.2f, music.volume, 3);
        Close();
        // The statics are overwritten after closing, so the values checked below can only come
        // from what the screen reads back on opening.
        Settings.SFXVolume = Settings.MusicVolume = 0.5f;
        Open();
        Assert.Equal(0.2f, Settings.SFXVolume, 3);
        Assert.Equal(0.2f, Part("SFXVolume").GetComponent<UISlider>().sliderValue, 3);
        Assert.Equal(0.7f, Settings.MusicVolume, 3);
    }

    [Theory]
    [InlineData(null, "SD", "Low", false)]
    [InlineData(90, "HD", "Medium", false)]
    [InlineData(151, "HD", "Ultra", true)]
    public void TheDeviceQualityFromTheServerPicksTheGraphicsTier(int? quality, string shown, string tier, bool grass)
    {
        World.Reset();
        // With a null quality no reply is served, and the stored DeviceQuality stays at its
        // default of -1.
        if (quality != null) World.Serve("get_device_info", "{\"Error\":\"\",\"Details\":{\"DeviceQuality\":" + quality + "}}");
        // The flag starts at the opposite value, so the wait below ends only when the garage has
        // set it.
        MobileSettings.isGrassShader = !grass;
        World.Load("MainmenuGarage");
        World.Until(() => MobileSettings.isGrassShader == grass);
        Assert.Equal(quality ?? -1, EncryptedPlayerPrefs.GetInt("DeviceQuality", -1));
        // Loading the garage a second time lets the settings screen start with the quality already
        // stored.
        World.Load("MainmenuGarage");
        Open();
        Assert.True(Shown("Graphics/" + shown));
        // Only one of HD and SD is shown, and Effects has a single label, the chosen tier.
        Assert.False(Shown("Graphics/" + (shown == "HD" ? "SD" : "HD")));
        Assert.True(Shown("Effects/" + tier));
        Assert.Single(Part("Effects").GetComponentsInChildren<UILabel>());
    }

    [Fact]
    public void TheFlagListShowsEachCountryAndHighlightsTheChosenOne()
    {
        Garage();
        Open("FlagsButton", "FlagsGUI");
        Assert.Equal("sa", Part("Flags/flag_sa/FlagTemplate(Clone)/Country Name").GetComponent<UILabel>().text);
        Assert.Equal("flag_sa", Part("Flags/flag_sa/FlagTemplate(Clone)/Flag").GetComponent<UITextureDynamic>().File);
        // After Next, flag_sa is highlighted at scale 1.5 while flag_ae is at scale 1 and dimmed
        // to alpha 0.25.
        Click("Next");
        Transform chosen = Part("Flags/flag_sa/FlagTemplate(Clone)").transform, first = Part("Flags/flag_ae/FlagTemplate(Clone)").transform;
        Assert.Equal(1.5f, chosen.localScale.x);
        Assert.Equal(1f, first.localScale.x);
        Assert.Equal(new Color(.5f, .5f, .5f, .25f), first.GetComponentInChildren<UITextureDynamic>().TextureColor);
        Assert.Equal(0.25f, first.GetComponentInChildren<UILabel>().color.a);
    }
}
