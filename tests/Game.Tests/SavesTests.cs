/*
 * Tests that each save profile keeps its own stored values. The cases cover renaming profiles on
 * the profiles screen, switching to a signed-in account's profile, export and import text, refused
 * import text, writes made while storage is locked, and level progress. Each case starts from an
 * empty world and empty prefs through the World helpers and drives the UI by clicking, typing and
 * stepping frames. Dispose then restores the signed-out state, so sign-in from one case never
 * leaks into the next.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit creates a new instance for each test and calls Dispose when that test ends, so the cleanup
/// below runs after every case.
/// </summary>
public class SavesTests : IDisposable
{
    public void Dispose()
    {
        // Clears the sign-in switch, signs out and empties the user id, so the next case starts
        // offline.
        PlayGamesPlatform.TestSignedIn = false;
        PlayGamesPlatform.Instance.SignOut();
        ConfigFile.UserId = "";
    }

    /// <summary>A fresh world whose profile caches are emptied too, in the garage with the given profile current.</summary>
    static void Garage(string profile)
    {
        // World.Reset comes before DeleteAll so the cleared prefs land in the new data folder. The
        // profile is selected before the scene loads, so the garage starts with it current.
        World.Reset();
        PlayerPrefsWrapper.DeleteAll();
        PlayerPrefsWrapper.SelectProfile(profile);
        World.Load("MainmenuGarage");
        World.Frames(2);
    }

    static GameObject Open(string button, string screen)
    {
        // Two frames let the click open the screen before it is looked up by its path under UI
        // Root.
        UICamera.Click(GameObject.Find("UI Root/" + button));
        World.Frames(2);
        return GameObject.Find("UI Root/" + screen);
    }

    static void Type(GameObject screen, string field, string text)
    {
        GameObject go = screen.transform.Find(field).gameObject;
        // Emptying the field first makes the typed text replace the old value. Return then submits
        // it.
        go.GetComponent<UIInput>().text = "";
        UICamera.Type(go, text);
        UICamera.Key(KeyCode.Return);
        World.Frames(2);
    }

    static string Field(string field) { return GameObject.Find("UI Root/ProfilesGUI/" + field).GetComponent<UIInput>().text; }

    [Fact]
    public void EachProfileKeepsItsOwnNameOnTheProfilesScreen()
    {
        Garage("Profile1");
        GameObject screen = Open("ProfilesButton", "ProfilesGUI");
        // The Name field renames the current profile, Profile1. The Profile2 field renames that
        // other profile directly.
        Type(screen, "Name", "Alice");
        Type(screen, "Profile2", "Bob");
        Assert.Equal("Alice", PlayerPrefsWrapper.GetStringFromProfile("Profile1", "playerName"));
        Assert.Equal("Bob", PlayerPrefsWrapper.GetStringFromProfile("Profile2", "playerName"));
        // An untouched slot shows its own profile key as its name.
        Assert.Equal("Profile3", Field("Profile3"));

        // After switching to Profile2 and reopening the screen, its name fills Name and Profile1's
        // name moves to its slot.
        PlayerPrefsWrapper.SelectProfile("Profile2");
        UICamera.Click(GameObject.Find("UI Root/ProfilesGUI/Back"));
        Open("ProfilesButton", "ProfilesGUI");
        Assert.Equal("Bob", Field("Name"));
        Assert.Equal("Alice", Field("Profile1"));
    }

    [Fact]
    public void AnotherAccountSigningInLoadsItsOwnProfileIntoTheGarage()
    {
        World.Reset();
        PlayerPrefsWrapper.DeleteAll();
        PlayGamesPlatform.Instance.SignOut();
        ConfigFile.UserId = "";
        NetworkChecker.StartedOffline = false;
        World.Load("SplashScene");
        // Waits through the splash until the garage level is loaded.
        World.Until(() => Engine.LoadedLevelName == "MainmenuGarage");
        World.Frames(2);
        Assert.Equal("", PlayerPrefsWrapper.GetCurrentProfile());
        UICamera.Click(Open("SettingsButton", "SettingsGUI").transform.Find("ControlType").gameObject);
        // One click on ControlType stores Accelerometer in the profile that is current before
        // sign-in.
        Assert.Equal("Accelerometer", PlayerPrefsWrapper.GetString("ControlType"));

        World.Serve("verify_id", "{\"userID\":\"g42\"}");
        PlayGamesPlatform.TestSignedIn = true;
        UICamera.Click(GameObject.Find("UI Root/SignIn"));
        // Sign-in uses background HTTP, so frames run in real time until the garage shows its
        // notice.
        World.Until(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == "Another account signed in: its profile is loaded."));
        Assert.Equal("g42", PlayerPrefsWrapper.GetCurrentProfile());
        // GarageOnProfileChanged set up the new profile and reselected its car; the offline profile keeps its own choice.
        Assert.Equal("Steering", PlayerPrefsWrapper.GetString("ControlType"));
        Assert.Equal("Accelerometer", PlayerPrefsWrapper.GetStringFromProfile("", "ControlType"));
        // The car view's selected item must match the car stored in the new profile.
        Assert.Equal(PlayerPrefsWrapper.GetString("car_body_model"), GameObject.Find("_Inst_GarageScene/carView/camera").GetComponent<UIGridSelected>().Selected.name);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ExportThenImportGivesTheSamePrefs()
    {
        Garage("Profile1");
        GameObject settings = Open("SettingsButton", "SettingsGUI");
        UICamera.Click(settings.transform.Find("Stability").gameObject);
        PlayerPrefsWrapper.SetFloat("lap_time", 61.25f);
        PlayerPrefsWrapper.SetInt("Money", 700);
        PlayerPrefsWrapper.SetIconToProfile("Profile1", "icon", new Texture2D(16, 16));
        // The dump of Profile1 is the export text, and Validate must accept it.
        string exported = PlayerPrefsWrapper.Dump("Profile1");
        Assert.True(PlayerPrefsWrapper.Validate("Profile1", exported));

        // Changing values after the export makes each import overwrite them.
        PlayerPrefsWrapper.SetInt("Money", 5);
        PlayerPrefsWrapper.SetString("CarStability", "false");
        PlayerPrefsWrapper.Set("Profile1", exported);
        PlayerPrefsWrapper.Set("Profile3", exported);
        foreach (string profile in new[] { "Profile1", "Profile3" })
        {
            Assert.Equal(700, PlayerPrefsWrapper.GetIntFromProfile(profile, "Money"));
            Assert.Equal(61.25f, PlayerPrefsWrapper.GetFloatFromProfile(profile, "lap_time"));
            Assert.Equal("true", PlayerPrefsWrapper.GetStringFromProfile(profile, "CarStability"));
            // Dumping again gives the same text, so the round trip loses nothing, the icon
            // included.
            Assert.Equal(exported, PlayerPrefsWrapper.Dump(profile));
        }
        PlayerPrefsWrapper.SelectProfile("Profile3");
        Assert.Equal(16, PlayerPrefsWrapper.GetIcon("icon").width);
        Assert.False(PlayerPrefsWrapper.HasKeyInProfile("Profile2", "Money"));
    }

    [Fact]
    public void BadExportTextIsRefusedAndAnImportStopsAtTheFirstBadEntry()
    {
        Garage("Profile1");
        // Entries look like "Money.type.2=value=5" and are joined by "-key-". An entry without its
        // type part is refused.
        Assert.False(PlayerPrefsWrapper.Validate("Profile1", ""));
        Assert.Equal("data is empty", PlayerPrefsWrapper.LastError);
        Assert.False(PlayerPrefsWrapper.Validate("Profile1", "Money.type.2=value=5-key-broken"));
        Assert.StartsWith("pair key is not correct key is broken", PlayerPrefsWrapper.LastError);
        Assert.False(PlayerPrefsWrapper.Validate("Profile1", "Money=value=5"));

        PlayerPrefsWrapper.SetIntToProfile("Profile2", "Old", 1);
        // The import drops the profile's earlier keys (Old is gone) and applies entries in order.
        // It stops at the broken one, so Money is written and Later is not.
        PlayerPrefsWrapper.Set("Profile2", "Money.type.2=value=5-key-broken-key-Later.type.1=value=x");
        Assert.Equal(5, PlayerPrefsWrapper.GetIntFromProfile("Profile2", "Money"));
        Assert.False(PlayerPrefsWrapper.HasKeyInProfile("Profile2", "Later"));
        Assert.False(PlayerPrefsWrapper.HasKeyInProfile("Profile2", "Old"));
    }

    [Fact]
    public void WritesWhileLockedAreMergedIntoTheProfileCurrentAtUnlock()
    {
        Garage("Profile1");
        // While locked, writes are held back and reads return defaults, such as 0 for NOS.
        PlayerPrefsWrapper.Lock = true;
        PlayerPrefsWrapper.SetInt("NOS", 3);
        PlayerPrefsWrapper.SetFloat("best", 12.5f);
        PlayerPrefsWrapper.SetString("car_body_model", "Godzilla");
        Assert.Equal(0, PlayerPrefsWrapper.GetInt("NOS"));
        // The profile switch happens before unlock, so the held writes go to Profile2 and Profile1
        // stays without them.
        PlayerPrefsWrapper.SelectProfile("Profile2");
        PlayerPrefsWrapper.Lock = false;
        Assert.Equal(3, PlayerPrefsWrapper.GetInt("NOS"));
        Assert.Equal(12.5f, PlayerPrefsWrapper.GetFloat("best"));
        Assert.Equal("Godzilla", PlayerPrefsWrapper.GetString("car_body_model"));
        Assert.False(PlayerPrefsWrapper.HasKeyInProfile("Profile1", "NOS"));
        Assert.Contains("NOS.type.2=value=3", PlayerPrefsWrapper.Dump("Profile2"));
    }

    [Fact]
    public void ProgressIsKeptPerProfile()
    {
        Garage("Profile1");
        PlayerProgress.SetScoreForLevel("Dubai_Curve", 950f);
        // LockLevel stores "false" under the given key in the current profile.
        PlayerProgress.LockLevel("Dubai_Curve Path_Status");
        PlayerPrefsWrapper.SelectProfile("Profile2");
        Assert.Equal(0f, PlayerProgress.GetScoreForLevel("Dubai_Curve"));
        PlayerPrefsWrapper.SelectProfile("Profile1");
        Assert.Equal(950f, PlayerProgress.GetScoreForLevel("Dubai_Curve"));
        Assert.Equal("false", PlayerPrefsWrapper.GetString("Dubai_Curve Path_Status"));
    }
}
