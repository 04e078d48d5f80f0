// The settings area's screens: the first-run language chooser, the settings screen (controls, sensitivities, volumes,
// language, graphics tier), the profile names, and the country flag list.
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>
    /// Builds the settings area's screens in code, each as a root object with no parent. The
    /// settings screen puts a telvabex_controllerDetector on its root and hands it the radio
    /// buttons, checkboxes and sliders made by the three helpers below. The checkboxes and sliders
    /// send their events by function name back to that root. The language drop-down from
    /// SettingsLanguage is shared with the first-run chooser. The profile screen gives four input
    /// fields a SetUsername each, and the flag screen fills its entries from one hidden template
    /// and steps through them with a grid and two buttons.
    /// </summary>
    [Prefab("select_language_gui")]
    static GameObject SelectLanguage()
    {
        var go = Make.Obj("select_language_gui", null);
        Make.Label("Title", go, "Language");
        SettingsLanguage(go);
        return go;
    }

    /// <summary>The language drop-down (LanguageSelection needs the UIPopupList beside it), showing the selection on its label.</summary>
    static void SettingsLanguage(GameObject parent)
    {
        var go = Make.Obj("Language", parent, typeof(BoxCollider), typeof(UIPopupList));
        go.GetComponent<UIPopupList>().textLabel = Make.Label("Label", go);
        // LanguageSelection is added last, once the popup list and its text label already sit on
        // the same object.
        go.AddComponent<LanguageSelection>();
    }

    [Prefab("SettingsGUI")]
    static GameObject SettingsScreen()
    {
        var go = Make.Obj("SettingsGUI", null);
        Make.DynamicLabel("Title", go, "Settings", UILabelDynamic.Type.Localization);
        // The root holding the detector is also the event receiver of every checkbox and slider
        // below and the forward target of the control-type list, so all the function names given
        // below are sent to this one object.
        var d = go.AddComponent<telvabex_controllerDetector>();

        // The control scheme: the list cycles and saves "ControlType", then the detector marks its radio button.
        var controls = Make.Obj("Controls", go);
        // The four radio buttons are made in the same order as the names in the control-type list
        // below, and each uses the same name as its list entry.
        d.steeringButton = SettingsRadio("Steering", controls);
        d.acceleratingButton = SettingsRadio("Accelerometer", controls);
        d.keyboardButton = SettingsRadio("Keyboard", controls);
        d.joystickButton = SettingsRadio("Joypad", controls);
        var type = Make.Button("ControlType", go, typeof(telvabex_selectFromList)).GetComponent<telvabex_selectFromList>();
        type.list = new[] { "Steering", "Accelerometer", "Keyboard", "Joypad" };
        // The label the list writes to is the first UILabel found under the button, which is the
        // one Make.Button gives it.
        type.label = type.GetComponentInChildren<UILabel>();
        type.prefKey = "ControlType";
        type.forwardTo = go;
        type.function = "DoDetect";

        d.autoAccelerate = SettingsCheck("AutoAccelerate", go, "OnAutoAccelerate");
        d.enableMoga = SettingsCheck("EnableMoga", go, "OnEnableMoga");
        d.autoVibration = SettingsCheck("Vibration", go, "OnVibration");
        d.flipControl = SettingsCheck("FlipControl", go, "OnFlipControl");
        d.stableControl = SettingsCheck("Stability", go, "ToggleStability");
        d.steeringSensitivity = SettingsSlider("SteeringSensitivity", go, "OnSteeringSensitivityChange");
        d.tiltSensitivity = SettingsSlider("TiltSensitivity", go, "OnTiltSensitivityChange");
        d.joypadSensitivity = SettingsSlider("JoypadSensitivity", go, "OnJoypadSensitivityChange");
        d.stableSlider = SettingsSlider("StableSensitivity", go, "OnStabilityChange");
        // The master volume slider is not kept on the detector; only its callback, spelled as it
        // stands, reaches the root.
        SettingsSlider("MasterVolume", go, "OnMasterVolumChange");
        d.musicVolume = SettingsSlider("MusicVolume", go, "OnMusicVolumeChange");
        d.sfxVolume = SettingsSlider("SFXVolume", go, "OnSFXVolumeChange");

        SettingsLanguage(go);

        // The graphics tier: SetQuality shows HD or SD, SetQuality2 the highest range the device quality passes.
        var quality = Make.Obj("Graphics", go, typeof(SetQuality));
        quality.GetComponent<SetQuality>().hdObjects = new[] { Make.Label("HD", quality, "HD").gameObject };
        quality.GetComponent<SetQuality>().sdObjects = new[] { Make.Label("SD", quality, "SD").gameObject };
        var tiers = Make.Obj("Effects", go).AddComponent<SetQuality2>();
        tiers.Ranges = new System.Collections.Generic.List<QualityRange>();
        // With ranges at -1, 50, 100 and 150, a device quality of 120 passes Low, Medium and High
        // but not Ultra, so High's label is the one shown. Low's -1 lets any quality of zero or
        // more pass at least one range.
        foreach (var (name, q) in new[] { ("Low", -1), ("Medium", 50), ("High", 100), ("Ultra", 150) })
            tiers.Ranges.Add(new QualityRange { Quality = q, Objects = new[] { Make.Label(name, tiers.gameObject, name).gameObject } });

        Make.Button("Back", go, typeof(BackWhenClicked));
        return go;
    }

    static UIRadioButton SettingsRadio(string name, GameObject parent)
    {
        var b = Make.Obj(name, parent, typeof(UIRadioButton)).GetComponent<UIRadioButton>();
        // With no trigger the button does not mark itself on a click; only the detector marks it.
        b.trigger = UIRadioButton.Trigger.None;
        Make.Label("Label", b.gameObject, name);
        b.activeObject = Make.Label("Selected", b.gameObject, "selected").gameObject;
        // The selection mark starts hidden, so no scheme looks chosen until the detector marks
        // one.
        b.activeObject.SetActive(false);
        return b;
    }

    static UICheckboxDynamic SettingsCheck(string name, GameObject screen, string function)
    {
        var c = Make.Button(name, screen, typeof(UICheckboxDynamic)).GetComponent<UICheckboxDynamic>();
        c.checkSprite = Make.Label("Checked", c.gameObject, "on").gameObject;
        c.eventReceiver = screen;
        c.functionName = function;
        return c;
    }

    /// <summary>A slider in tenths (the arrow keys move a selected one) telling the screen function with its value.</summary>
    static UISlider SettingsSlider(string name, GameObject screen, string function)
    {
        var s = Make.Obj(name, screen, typeof(BoxCollider), typeof(UISlider)).GetComponent<UISlider>();
        Make.Label("Label", s.gameObject, name);
        // Eleven steps give ten intervals, so the value moves in tenths: 0, 0.1, 0.2 and so on up
        // to 1.
        s.numberOfSteps = 11;
        s.eventReceiver = screen;
        s.functionName = function;
        return s;
    }

    /// <summary>The player's name in the current profile, and each stored profile's name (its name when none is set).</summary>
    [Prefab("ProfilesGUI")]
    static GameObject ProfilesScreen()
    {
        var go = Make.Obj("ProfilesGUI", null);
        // The empty key stands for the current profile, and its field is named "Name". Every other
        // field is named after its profile key.
        foreach (string profile in new[] { "", "Profile1", "Profile2", "Profile3" })
        {
            var field = Make.Obj(profile == "" ? "Name" : profile, go, typeof(BoxCollider));
            Make.Label("Label", field);
            field.AddComponent<UIInputDynamic>();
            var name = field.AddComponent<SetUsername>();
            // All four fields share the key "playerName"; only profileKey tells them apart.
            name.key = "playerName";
            name.profileKey = profile;
        }
        Make.Button("Back", go, typeof(BackWhenClicked));
        return go;
    }

    /// <summary>The country flags: entries filled from a template by flagInformation (as the editor does), stepped through by a grid.</summary>
    [Prefab("FlagsGUI")]
    static GameObject FlagsScreen()
    {
        var go = Make.Obj("FlagsGUI", null);
        var template = Make.Obj("FlagTemplate", go);
        template.SetActive(false);
        Make.DynLabel("Country Name", template);
        Make.DynTex("Flag", template);
        var items = Make.Obj("Flags", go);
        string[] files = { "flag_ae", "flag_sa", "flag_kw", "flag_qa" };
        for (int i = 0; i < files.Length; i++)
        {
            // Entries sit 100 units apart: 0, 100, 200 and 300 for the four flags.
            var flag = Make.Obj(files[i], items, typeof(flagInformation)).At(i * 100).GetComponent<flagInformation>();
            flag.fileName = files[i];
            flag.createContent(template);
            // The template is kept inactive so it never shows itself, and each entry's first child
            // is switched on after it is filled.
            flag.transform.GetChild(0).gameObject.SetActive(true);
        }
        var grid = Make.Obj("camera", go).AddComponent<UIGridSelected>();
        grid.nodesParent = items;
        // The grid steps its selection through the flags without moving the camera.
        grid.moveCamera = false;
        foreach (var side in new[] { scrollerNextButton.NextType.Left, scrollerNextButton.NextType.Right })
        {
            var next = Make.Button(side == scrollerNextButton.NextType.Left ? "Previous" : "Next", go, typeof(scrollerNextButton)).GetComponent<scrollerNextButton>();
            next.type = side;
            next.grid = grid;
            next.loopNext = true;
        }
        Make.Button("Back", go, typeof(BackWhenClicked));
        return go;
    }
}
