/*
 * Tests the boot through the splash scene. The config fetched from get_config is applied to static
 * switches, and the tests cover the ad screen, starting offline and retrying, signing in from a
 * player environment variable or the Play Games button, the version update prompt, email entry,
 * the CD key screen, debug car lists and the saved garage. Shared static state (the sign-in flag,
 * the user id, StartedOffline and the server's received queue) is reset by Start before each test
 * and by Dispose after it. Boot serves the given config and loads SplashScene. Run steps the
 * engine by 1/30 s with a short sleep per step, under a wall-clock deadline.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SplashTests : IDisposable
{
    /// <summary>Leaves the sign-in stand-in signed out and the id empty for the next test.</summary>
    public void Dispose()
    {
        PlayGamesPlatform.TestSignedIn = false;
        // Clearing GAME_PLAYER stops the next test's boot from signing in with this test's player.
        Environment.SetEnvironmentVariable("GAME_PLAYER", null);
        PlayGamesPlatform.Instance.SignOut();
        ConfigFile.UserId = "";
    }

    /// <summary>A fresh world, signed out, with the splash's statics as at launch.</summary>
    static void Start()
    {
        World.Reset();
        PlayGamesPlatform.Instance.SignOut();
        PlayGamesPlatform.TestSignedIn = false;
        NetworkChecker.StartedOffline = false;
        ConfigFile.UserId = "";
        ConfigFile.IOSUnderReview = false;
        // Emptying the received queue means Received later finds only requests sent by this test's
        // boot.
        while (World.Server.Received.TryDequeue(out _)) { }
    }

    /// <summary>Runs frames nearer real time than World.Until, so the splash's 5 s request limit isn't spent before a reply.</summary>
    static void Run(Func<bool> until, float seconds = 15f)
    {
        // The deadline is wall-clock time, not game time, and reaching it throws TimeoutException.
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!until())
        {
            if (DateTime.UtcNow > end) throw new TimeoutException("condition not reached");
            Engine.Step(1f / 30f);
            // Each step advances 1/30 s of game time, and the 8 ms sleep lets real time pass
            // between steps.
            System.Threading.Thread.Sleep(8);
        }
    }

    /// <summary>
    /// Returns the first request whose path contains "/" plus the page name, or null if there is
    /// none.
    /// </summary>
    static string Received(string jsp) { return World.Server.Received.FirstOrDefault(r => r.Contains("/" + jsp)); }

    static void Boot(string config)
    {
        // With a null config no reply is served, which sends the boot down its offline path.
        if (config != null) World.Serve("get_config", config);
        World.Load("SplashScene");
    }

    [Fact]
    public void BootAppliesTheConfigShowsTheAdAndLoadsTheGarage()
    {
        Start();
        // These switches are set against the values the config carries, so each assert below shows
        // that the config was applied.
        AdManager.IsAdsEnabled = true;
        InAppRecieptManager.IsInAppVerificationEnabled = false;
        NetworkLobby.Range2 = 0;
        NetworkChecker.ChatInterval = 0;
        World.Serve("get_ad", "{\"release\":true,\"text\":\"New cars!\",\"url\":\"https://ad.test/\"}");
        Boot("{\"MultiVersion\":7,\"ProductConfig\":[{\"id\":\"Tiger\",\"maxAdCount\":3}],\"Variables\":{\"AndroidVersion\":\"1.0.0\"," +
             "\"EnableAds\":\"false\",\"FindMatchRange2\":\"1000\",\"EnableAntiHackSystem\":\"true\",\"HideBundles\":\"b1\",\"ChatMessageInterval\":\"5\"}}");
        // The wait ends when the ad appears, and the garage must not have loaded yet.
        Run(() => GameObject.Find("Ad") != null);
        Assert.Contains("bundle=" + GameConfig.bundleIdentifier + "&platform=android", Received("get_config.jsp"));
        Assert.False(AdManager.IsAdsEnabled);
        Assert.Equal(1000f, NetworkLobby.Range2);
        Assert.True(InAppRecieptManager.IsInAppVerificationEnabled);
        Assert.Equal(5, NetworkChecker.ChatInterval);
        Assert.Equal(7.0, NetworkLobby.version);
        // The version is reset at once so other tests don't see 7.
        NetworkLobby.version = -1;
        Assert.Equal(3, NetworkChecker.Instance.GetProductConfigById("Tiger").maxAdCount);
        Assert.Equal("b1", EncryptedPlayerPrefs.GetString("HideBundles"));
        Assert.Equal("New cars!", GameObject.Find("Ad/AdGui/Text").GetComponent<UILabel>().text);
        Assert.Equal("SplashScene", Engine.LoadedLevelName);

        // Clicking the ad opens its URL and goes on to the garage.
        UICamera.Click(GameObject.Find("Ad/AdGui"));
        World.Frames(2);
        Assert.Equal("https://ad.test/", Application.lastOpenedURL);
        Assert.Equal("MainmenuGarage", Engine.LoadedLevelName);
        Assert.False(NetworkChecker.StartedOffline);
    }

    [Fact]
    public void WithNoServerTheGarageLoadsAtOnceAndUpdateRetriesUntilTheConfigArrives()
    {
        Start();
        Boot(null);
        // With no reply the garage still loads, and StartedOffline records that the config is
        // missing.
        Run(() => Engine.LoadedLevelName == "MainmenuGarage");
        Assert.True(NetworkChecker.StartedOffline);
        Assert.NotNull(NetworkChecker.Instance);

        NetworkChecker.ChatInterval = 0;
        World.Serve("get_config", "{\"Variables\":{\"ChatMessageInterval\":\"5\"}}");
        // Serving the config later lets the retry pick it up; the wait allows 30 s for that, and
        // the scene stays the garage.
        World.Until(() => !NetworkChecker.StartedOffline, 30f);
        Assert.Equal(5, NetworkChecker.ChatInterval);
        Assert.Equal("MainmenuGarage", Engine.LoadedLevelName);
    }

    [Fact]
    public void WithNoAutoSignInChosenTheRetryInARaceShowsNoAdAndKeepsTheRace()
    {
        Start();
        // This preference marks the choice of no automatic sign-in for this boot.
        PlayerPrefs.SetInt("defaultSignIn", 1);
        Boot(null);
        Run(() => Engine.LoadedLevelName == "MainmenuGarage");
        // The retry succeeds during a race, and the test then checks that no ad is requested and
        // the race scene stays loaded.
        World.Load("ParkingDrift");
        World.Serve("get_config", "{\"Variables\":{}}");
        World.Until(() => !NetworkChecker.StartedOffline, 30f);
        World.Frames(60);
        Assert.Null(Received("get_ad.jsp"));
        Assert.Equal("ParkingDrift", Engine.LoadedLevelName);
    }

    [Fact]
    public void TheDevicesPlayerSignsInWithTheIdTheServerVerifies()
    {
        Start();
        // The variable holds an id and a name split by a colon; the id is sent to verify_id and
        // the name is saved as the player name.
        Environment.SetEnvironmentVariable("GAME_PLAYER", "g0123:Driver");
        World.Serve("verify_id", "{\"userID\":\"g77\"}");
        Boot("{\"Variables\":{}}");
        // lastTimeLoggedIn becomes 1 once sign-in has finished, and the assertions below depend on
        // that.
        Run(() => Engine.LoadedLevelName == "MainmenuGarage" && PlayerPrefs.GetInt("lastTimeLoggedIn", 0) == 1);
        Assert.Contains("&userID=g0123&", Received("verify_id.jsp"));
        // The id in the server's reply, not the one from the device, becomes the user id.
        Assert.Equal("g77", ConfigFile.UserId);
        Assert.Equal("Driver", PlayerPrefsWrapper.GetString("playerName"));
    }

    [Fact]
    public void ANewerVersionAsksForTheUpdateAndItsButtonOpensTheStore()
    {
        Start();
        // A server version above the app's opens the update screen, with no sign-in prompt and no
        // ad request.
        Boot("{\"Variables\":{\"AndroidVersion\":\"1.0.1\"}}");
        Run(() => GameObject.Find("UpdateGUI") != null);
        Assert.True(GameObject.Find("UpdateGUI/CheckUpdateGUI").activeSelf);
        Assert.Null(GameObject.Find("UpdateGUI/SigninRequired"));
        Assert.Null(Received("get_ad.jsp"));

        UICamera.Click(GameObject.Find("UpdateGUI/CheckUpdateGUI/Update"));
        World.Frames(30);
        // The update button opens the store page and stays on the splash scene.
        Assert.Equal(ConfigFile.GooglePlayUrl, Application.lastOpenedURL);
        Assert.Equal("SplashScene", Engine.LoadedLevelName);
    }

    [Fact]
    public void TheSameVersionWithATwoDigitPartAsksForNoUpdateAndTheGarageLoads()
    {
        Start();
        // "1.0.00" counts as the same version, so no update screen appears.
        Boot("{\"Variables\":{\"AndroidVersion\":\"1.0.00\"}}");
        Run(() => GameObject.Find("UpdateGUI") != null || Engine.LoadedLevelName == "MainmenuGarage");
        Assert.Null(GameObject.Find("UpdateGUI"));
        Assert.Equal("MainmenuGarage", Engine.LoadedLevelName);
    }

    [Fact]
    public void SignInAndOutFromTheGarageButton()
    {
        Start();
        World.Serve("verify_id", "{\"userID\":\"g77\"}");
        Boot("{\"Variables\":{}}");
        Run(() => Engine.LoadedLevelName == "MainmenuGarage");
        GameObject button = GameObject.Find("UI Root/SignIn");
        // While signed out of Play Games, the click leaves the Login button and no authenticated
        // user.
        UICamera.Click(button);
        World.Frames(2);
        Assert.NotNull(GameObject.Find("UI Root/SignIn/Login"));
        Assert.False(Social.localUser.authenticated);

        PlayGamesPlatform.TestSignedIn = true;
        UICamera.Click(button);
        World.Frames(2);
        Assert.NotNull(GameObject.Find("UI Root/SignIn/Logout"));
        Assert.Null(GameObject.Find("UI Root/SignIn/Login"));
        // Signing in verifies the account and sets the user id to the verified one, after which
        // the "Another account" message is accepted with Button1.
        Run(() => ConfigFile.UserId == "g77");
        Assert.StartsWith("Another account", GameObject.Find("UI Root/MessageBox/Message/Label").GetComponent<UILabel>().text);
        UICamera.Click(GameObject.Find("UI Root/MessageBox/Button1"));
        World.Frames(2);

        // The third click, now signed in, asks to sign out; confirming it signs out, shows Login
        // again and stores lastTimeLoggedIn as 0.
        UICamera.Click(button);
        World.Frames(2);
        Assert.Equal("Sign out?", GameObject.Find("UI Root/MessageBox/Message/Label").GetComponent<UILabel>().text);
        UICamera.Click(GameObject.Find("UI Root/MessageBox/Button1"));
        World.Frames(2);
        Assert.False(Social.localUser.authenticated);
        Assert.NotNull(GameObject.Find("UI Root/SignIn/Login"));
        Assert.Equal(0, PlayerPrefs.GetInt("lastTimeLoggedIn", -1));
    }

    [Fact]
    public void TheEmailButtonAsksForSignInThenForAValidEmail()
    {
        Start();
        Boot("{\"Variables\":{}}");
        Run(() => Engine.LoadedLevelName == "MainmenuGarage");
        // The email button first asks for sign-in, and accepting that signs in once the sign-in
        // flag is set.
        UICamera.Click(GameObject.Find("UI Root/EnterEmail"));
        World.Frames(2);
        Assert.StartsWith("You must sign in", GameObject.Find("UI Root/MessageBox/Message/Label").GetComponent<UILabel>().text);
        PlayGamesPlatform.TestSignedIn = true;
        UICamera.Click(GameObject.Find("UI Root/MessageBox/Button1"));
        World.Frames(2);
        Assert.True(Social.localUser.authenticated);

        UICamera.Click(GameObject.Find("UI Root/EnterEmail"));
        World.Frames(2);
        Assert.Equal("Enter your email", GameObject.Find("UI Root/MessageBox/Message/Label").GetComponent<UILabel>().text);
        // The trailing newline submits the input; an invalid address stays in the field and
        // nothing is saved.
        UICamera.Type(GameObject.Find("UI Root/MessageBox/Input"), "not-an-email\n");
        World.Frames(45);
        Assert.Equal("not-an-email", GameObject.Find("UI Root/MessageBox/Input").GetComponent<UIInput>().text);
        Assert.Equal("", PlayerPrefsWrapper.GetString("playerEmail", ""));

        // The field is cleared first, so the valid address is not appended to the invalid text.
        GameObject.Find("UI Root/MessageBox/Input").GetComponent<UIInput>().text = "";
        UICamera.Type(GameObject.Find("UI Root/MessageBox/Input"), "driver@example.com\n");
        World.Frames(2);
        Assert.Equal("driver@example.com", PlayerPrefsWrapper.GetString("playerEmail", ""));
    }

    [Fact]
    public void AWrongCdKeyIsRefusedAndNoSceneLoads()
    {
        Start();
        World.Load("CDKey");
        UICamera.Type(GameObject.Find("UI Root/CDKey/Key"), "000000000000");
        // After OK the scene stays CDKey, the WrongAnswer animation plays and no key is stored.
        UICamera.Click(GameObject.Find("UI Root/CDKey/OK"));
        World.Frames(2);
        Assert.Equal("CDKey", Engine.LoadedLevelName);
        Assert.True(GameObject.Find("UI Root/CDKey/WrongAnswer").GetComponent<Animation>().isPlaying);
        Assert.Equal("", EncryptedPlayerPrefs.GetString("CDKey"));
    }

    [Fact]
    public void DebugBuildsUseTheDebugCarListAndCarsNoLongerHiddenBecomeNew()
    {
        Start();
        // The stored list has spaces; the debug config replaces it with DebugHideCars, and B,
        // hidden before but not now, is stored as the new car.
        EncryptedPlayerPrefs.SetString("HideCars", "A, B, C");
        Boot("{\"Variables\":{\"DebugVersion\":\"1\",\"HideCars\":\"A,B,C\",\"DebugHideCars\":\"A,C\"}}");
        Run(() => Engine.LoadedLevelName == "MainmenuGarage");
        Assert.True(ConfigFile.underDebugging);
        Assert.True(GameData.Enable);
        Assert.Equal("A,C", EncryptedPlayerPrefs.GetString("HideCars"));
        Assert.Equal("B", EncryptedPlayerPrefs.GetString("NewCars"));
        // The debug switches are cleared so later tests run as a release build.
        ConfigFile.underDebugging = GameData.Enable = false;
    }

    [Fact]
    public void AnErrorReplyChangesNoSwitchButTheGarageStillLoads()
    {
        Start();
        // ChatInterval starts at 5, so the reply's value of 1 would show if a reply with an error
        // were applied.
        NetworkChecker.ChatInterval = 5;
        Boot("{\"Error\":\"unknown bundle\",\"Variables\":{\"ChatMessageInterval\":\"1\",\"AndroidVersion\":\"9.9\"}}");
        Run(() => Engine.LoadedLevelName == "MainmenuGarage");
        Assert.Equal(5, NetworkChecker.ChatInterval);
        // The version 9.9 in that reply opens no update screen, and because the server did answer,
        // StartedOffline stays false.
        Assert.Null(GameObject.Find("UpdateGUI"));
        Assert.False(NetworkChecker.StartedOffline);
    }

    [Fact]
    public void TheSavedGarageOpensOnlyWhenUnlocked()
    {
        Start();
        // The profile matching the user id is selected, so the unlock preference below lands in
        // the profile the boot reads.
        PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
        NetworkChecker.sceneToLoad = "MainmenuSoccer";
        // While the soccer garage is locked, setting sceneToLoad to it reads back as
        // MainmenuGarage.
        Assert.Equal("MainmenuGarage", NetworkChecker.sceneToLoad);
        PlayerPrefsWrapper.SetInt("MainmenuSoccer_Unlocked", 1);
        Boot(null);
        Run(() => Engine.LoadedLevelName != "SplashScene");
        // Once unlocked, the saved garage is the scene the boot loads.
        Assert.Equal("MainmenuSoccer", Engine.LoadedLevelName);
    }
}
