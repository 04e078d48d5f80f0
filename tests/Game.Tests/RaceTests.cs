/*
 * Checks the race session from outside. Each test starts a round, or loads a scene itself, then
 * moves the car with Place, clicks buttons by path with Click and reads labels through Text. Race
 * writes the car, mode and stock into PlayerPrefsWrapper before World.Load, so the scene is loaded
 * only after those preferences are set. Several tests load a second scene without World.Reset,
 * either to see what carries over (the tutorial seen, the best time) or what is cleared (scene
 * parameters).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The race session, its modes, the timed track, portals and supplies, from a race scene the host builds.</summary>
public class RaceTests
{
    /// <summary>Starts a round of the given mode with the player's stock and car (the garage's free one), skipping the intro,
    /// and runs to "GO".</summary>
    internal static GameSession Race(string logic = "free", int nos = 0, int smoke = 0, string scene = "ParkingDrift", string car = "NissanPatrol")
    {
        // Order matters: reset first, then write the preferences, then load the scene.
        World.Reset();
        PlayerPrefsWrapper.SetString("car_body_model", car);
        PlayerPrefsWrapper.SetString("gameLogicType", logic);
        PlayerPrefsWrapper.SetInt("NOS", nos);
        PlayerPrefsWrapper.SetInt("SMOKE", smoke);
        World.Load(scene);
        // Skipping the intro and waiting for gameStarted returns the session at GO. No time limit
        // is passed to Until here.
        UICamera.Click(GameObject.Find("racingSystem/Skip Intro"));
        World.Until(() => GameSession.instance.gameStarted);
        return GameSession.instance;
    }

    internal static GameObject Find(string name) { return Commands.Find(name); }
    /// <summary>
    /// Returns the text of the first UILabel on the object or its children. It throws if the path
    /// finds no object.
    /// </summary>
    internal static string Text(string path) { return Find(path).GetComponentInChildren<UILabel>().text; }
    /// <summary>
    /// Returns the click's result. The stock test expects false from a button whose collider is
    /// off.
    /// </summary>
    internal static bool Click(string path) { return UICamera.Click(Find(path)); }

    /// <summary>Puts the car at a place and lets the physics step see it there.</summary>
    internal static void Place(GameObject car, Vector3 position, float seconds = 0.1f)
    {
        car.transform.position = position;
        // Converts seconds to frames at 30 a second, with a minimum of one. For example, 0.1 s is
        // 3 frames, 2 s is 60, and 0.01 s rounds down to 0 and is raised to 1.
        World.Frames(Math.Max(1, (int)(seconds * 30)));
    }

    [Fact]
    public void ARaceStartsWithThePlayersCarAtTheSpawnAndItsStockOnTheButtons()
    {
        GameSession session = Race(nos: 3, smoke: 2, car: "Lowrider");

        Assert.Equal("Lowrider(Clone)", session.PlayerCar.name);
        // The car spawns at the origin, named after the chosen model plus "(Clone)". The Go object
        // must be gone and the Pause button present.
        Assert.Equal(Vector3.zero, session.PlayerCar.transform.position);
        Assert.Equal("3", Text("Nos Button"));
        Assert.Equal("2", Text("SmokeButton"));
        Assert.Null(Find("EffectButton"));
        Assert.True(Find("racingSystem/PlayMaker/Go") == null && Find("JSInGameMenu/Pause Button") != null);
    }

    [Fact]
    public void NosAndSmokeSpendTheirCountsOneAtATimeAndTheRoundSavesWhatWasUsed()
    {
        GameSession session = Race("time", nos: 1, smoke: 2);
        // One nos press spends the only nos at once. The first smoke press leaves its count at 2.
        // Thirty frames later the car must be moving faster than 3 along z.
        Click("Nos Button");
        Assert.Equal("0", Text("Nos Button"));
        Click("SmokeButton");
        Assert.Equal("2", Text("SmokeButton"));
        World.Frames(30);
        Assert.True(session.PlayerCar.rigidbody.velocity.z > 3f);

        // Once the nos button's collider is off and the smoke button's is on, a nos click is
        // refused and a smoke click spends one. A round that ends within 60 s then saves 1 each in
        // ConsumedNos and ConsumedSmoke.
        World.Until(() => Find("Nos Button").collider.enabled == false && Find("SmokeButton").collider.enabled);
        Assert.False(Click("Nos Button"));
        Assert.True(Click("SmokeButton"));
        Assert.Equal("1", Text("SmokeButton"));

        World.Until(() => session.isGameOver, 60f);
        Assert.Equal(1, PlayerPrefsWrapper.GetInt("ConsumedNos"));
        Assert.Equal(1, PlayerPrefsWrapper.GetInt("ConsumedSmoke"));
        Assert.True(Find("racingSystem/Restart") != null && Find("racingSystem/GameOver") != null);
    }

    [Fact]
    public void PauseStopsTimeAndHidesTheControlsUntilResumed()
    {
        Race();
        Assert.Null(Find("PauseMenu"));
        // Pause must set timeScale to 0, show the pause menu and remove the race buttons. Resume
        // must restore 1, bring the Nos button back and remove the menu.
        Click("JSInGameMenu/Pause Button");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Find("PauseMenu/Main Menu Button"));
        Assert.Null(Find("Nos Button"));
        Assert.Null(Find("JSInGameMenu/Pause Button"));
        Click("PauseMenu/Resume Button");
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(Find("Nos Button"));
        Assert.Null(Find("PauseMenu"));
    }

    /// <summary>
    /// Turns m:ss into seconds, so 1:30 becomes 90. A text without a colon makes p[1] throw.
    /// </summary>
    static int Seconds(string clock) { string[] p = clock.Split(':'); return int.Parse(p[0]) * 60 + int.Parse(p[1]); }

    [Fact]
    public void ATimeTrialShowsItsTutorialOnlyTheFirstTime()
    {
        World.Reset();
        PlayerPrefsWrapper.SetString("gameLogicType", "time");
        // The tutorial holds the round until Return is pressed. The second load, with no Reset
        // between, must skip the tutorial and start by itself.
        World.Load("Emirates");
        World.Frames(90);
        Assert.NotNull(Find("Tutorials/TutorialEasy"));
        Assert.False(GameSession.instance.gameStarted);
        Input.SetKey(KeyCode.Return, true);
        World.Frames(1);
        Input.SetKey(KeyCode.Return, false);
        World.Until(() => GameSession.instance.gameStarted);
        Assert.Null(Find("Tutorials/TutorialEasy"));

        World.Load("Emirates");
        World.Frames(90);
        Assert.Null(Find("Tutorials/TutorialEasy"));
        World.Until(() => GameSession.instance.gameStarted);
    }

    [Fact]
    public void ACollectedConeCountsAddsItsSecondsAndTheNextConeAppearsElsewhere()
    {
        GameSession session = Race("time");
        GameObject cone = GameObject.Find("ConeEasy(Clone)");
        Vector3 first = cone.transform.position;
        int before = Seconds(Text("TimeLeft"));
        // Placing the car on the first cone collects it. The count must read ": 1", the cone must
        // move, and the clock must gain 3 to 4 s.
        Place(session.PlayerCar, first);

        Assert.Equal(": 1", Text("ConeCount"));
        Assert.NotEqual(first, cone.transform.position);
        Assert.InRange(Seconds(Text("TimeLeft")), before + 3, before + 4);
        Assert.Equal(1, PlayerPrefsWrapper.GetInt("ConeEasyCount"));
    }

    [Fact]
    public void ATimedTrackRunKeepsItsBestTimeForTheNextVisit()
    {
        GameSession session = Race();
        GameObject car = session.PlayerCar;
        // The car enters the track, stays in the Stay zone for 2 s (60 frames) and leaves by Exit.
        // The 1.9 to 2.3 s best time also includes the 3-frame placings around the stay.
        Place(car, Find("Race/RaceEnter").transform.position);
        Place(car, Find("Race/RaceStay").transform.position, 2f);
        Assert.Equal("race", Find("RaceGui").GetComponent<TimedObject>().texture.File);
        Place(car, Find("Race/RaceExit").transform.position);
        string best = Text("RaceBoard/BestTime");
        Assert.InRange(double.Parse(best), 1.9, 2.3);

        // AirportDrift is loaded without a Reset, so the board must show the same best-time text.
        World.Load("AirportDrift");
        UICamera.Click(Find("racingSystem/Skip Intro"));
        World.Until(() => GameSession.instance.gameStarted);
        Assert.Equal(best, Text("RaceBoard/BestTime"));

        // A slower run shows its own time, then the best again.
        car = GameSession.instance.PlayerCar;
        Place(car, Find("Race/RaceEnter").transform.position);
        // A 3 s stay first shows 2.9 to 3.3 s. About 5.3 s later (160 frames) the board must be
        // back to the kept best.
        Place(car, Find("Race/RaceStay").transform.position, 3f);
        Place(car, Find("Race/RaceExit").transform.position);
        Assert.InRange(double.Parse(Text("RaceBoard/BestTime")), 2.9, 3.3);
        World.Frames(160);
        Assert.Equal(best, Text("RaceBoard/BestTime"));
    }

    [Fact]
    public void ARunLeftOutOfOrderIsCancelledWithoutATime()
    {
        GameSession session = Race();
        // Starting in Stay without passing Enter must leave the board at "-" after Exit.
        Place(session.PlayerCar, Find("Race/RaceStay").transform.position, 1f);
        Place(session.PlayerCar, Find("Race/RaceExit").transform.position);
        Assert.Equal("-", Text("RaceBoard/BestTime"));
    }

    /// <summary>The host's held keys reach the car through the game's input and car code: UpArrow drives it, RightArrow turns it.</summary>
    [Fact]
    public void HoldingUpArrowDrivesTheCarAndHoldingRightArrowTurnsIt()
    {
        Transform car = Race().PlayerCar.transform;
        // Holding UpArrow must move the car past z = 2 and show a nonzero speed. The RightArrow
        // hold must turn its yaw into the range 10° to 180°.
        Commands.Key("UpArrow 1");
        Assert.True(car.position.z > 2f);
        Assert.NotEqual("0", car.GetComponentInChildren<speedMeterGUI>().speedLabel.text);
        Commands.Key("RightArrow 0.3");
        Assert.InRange(car.eulerAngles.y, 10f, 180f);
    }

    /// <summary>The spawner's cast from above the car's path drops the gate onto the ground.</summary>
    [Fact]
    public void APortalGateStandsOnTheGround()
    {
        Race();
        Click("Portal Button");
        // The gate's height must equal the host's ground height exactly.
        Assert.Equal(Physics.groundHeight, UnityEngine.Object.FindObjectOfType<PortalEnter>().transform.position.y);
    }

    [Fact]
    public void APortalCarriesTheCarToItsExitAndIsUsedOnce()
    {
        GameSession session = Race();
        Assert.Equal("Ready", Text("Portal Button"));
        Click("Portal Button");
        var exit = UnityEngine.Object.FindObjectOfType<PortalExit>();
        Vector3 spawn = exit.spawnPoint.position;
        // The car is given 20 along z before entering, so the 10 checked after the jump (to one
        // decimal) shows the portal set the speed. The car must land within 1 of the exit's spawn
        // point.
        session.PlayerCar.rigidbody.velocity = new Vector3(0f, 0f, 20f);

        Place(session.PlayerCar, UnityEngine.Object.FindObjectOfType<PortalEnter>().transform.position);
        Assert.True(Vector3.Distance(spawn, session.PlayerCar.transform.position) < 1f);
        Assert.Equal(10f, session.PlayerCar.rigidbody.velocity.z, 1);
        // Forty frames later the gate must be gone and the button must read Ready again, so each
        // gate carries the car once.
        World.Frames(40);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PortalEnter>());
        Assert.Equal("Ready", Text("Portal Button"));
    }

    [Fact]
    public void ASupplyCrateMadeOnlineGivesTheCarThatHitsItTenNos()
    {
        GameSession session = Race(nos: 1);
        // CreateRoom is retried inside Until until it returns true. The test then waits to be in
        // the room before asking for a supply.
        PhotonNetwork.ConnectUsingSettings("1");
        World.Until(() => PhotonNetwork.CreateRoom("supplies", null, null));
        World.Until(() => PhotonNetwork.inRoom);
        session.ToggleSupply();
        // Exactly one crate must appear, at SupplySpawnPoint. Hitting it must raise the stock of 1
        // to 11 and remove the crate.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SupplySupportItem>());
        GameObject crate = UnityEngine.Object.FindObjectOfType<SupplySupportItem>().gameObject;
        Assert.Equal(Find("SupplySpawnPoint").transform.position, crate.transform.position);

        Place(session.PlayerCar, crate.transform.position);
        Assert.Equal("11", Text("Nos Button"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<SupplySupportItem>());
    }

    [Fact]
    public void AMultiplayerRoundStartsOnTheMastersStartAndRestartsAfterItsCountdown()
    {
        World.Reset();
        PhotonNetwork.ConnectUsingSettings("1");
        // The room properties set the track and set cycle_map to false before the scene loads.
        var options = new RoomOptions { CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "gameTrack", "Emirates" }, { "cycle_map", "false" } } };
        World.Until(() => PhotonNetwork.CreateRoom("round", options, null));
        World.Until(() => PhotonNetwork.inRoom);
        World.Load("Emirates");
        World.Frames(30);
        // In a room the round waits for the Start click, after which the clock must read 5:00.
        Assert.False(GameSession.instance.gameStarted);
        Assert.True(Click("racingSystem/Start"));
        World.Until(() => GameSession.instance.gameStarted);
        Assert.Equal("5:00", Text("TimeLeft"));

        // Game over is forced. After 35 frames the countdown must read 9, and within 15 s the
        // round must restart and the countdown be gone.
        GameSession.instance.ShowGameOver();
        World.Frames(35);
        Assert.Equal("9", Text("RestartCountdown"));
        World.Until(() => !GameSession.instance.isGameOver, 15f);
        Assert.Null(Find("RestartCountdown"));
    }

    [Fact]
    public void TheRecordedCarStateKeepsTheHandbrakeApartFromTheSteering()
    {
        GameSession session = Race();
        Input.SetAxis("Horizontal", 0.5f);
        Input.SetKey(KeyCode.Space, true);
        World.Frames(12);
        Input.ResetAll();
        // Reads private instance fields by name through reflection. GetField returns null for a
        // missing name, and GetValue then throws.
        const System.Reflection.BindingFlags inner = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        object Field(object o, string name) => o.GetType().GetField(name, inner).GetValue(o);
        var player = session.PlayerCar.GetComponent<NetworkRigidbody>();
        // The last recorded CarStateAction for the player's rigidbody must hold the Space
        // handbrake at 1 and the axis steering at 0.5, in separate fields.
        var state = session.actions.OfType<CarStateAction>().Last(a => ReferenceEquals(Field(a, "car"), player));
        Assert.Equal(1f, Field(state, "HandbrakeInput"));
        Assert.Equal(0.5f, Field(state, "SteerInput"));
    }

    [Fact]
    public void TheTigerLeansOutOfTheClickedWindowAndCountsOneHit()
    {
        GameSession session = Race();
        int hits = GameData.Current.GetCount("TigerHits");
        Transform tiger = session.PlayerCar.transform.Find("Tiger");
        // Before any click it idles through its cycle in order.
        string[] cycle = { "sit_idle1_Right", "sit_idle3_Right", "RightToLeft", "sit_idle1_Left", "sit_idle3_Left", "LeftToRight" };
        var seen = new List<string>();
        // FirstOrDefault picks the first listed clip that is playing. Each new name is recorded
        // once, until three have been seen.
        World.Until(() => { string c = cycle.FirstOrDefault(tiger.animation.IsPlaying); if (c != null && !seen.Contains(c)) seen.Add(c); return seen.Count == 3; });
        // The two clips after the first must follow it in cycle order, wrapping at six. For
        // example, if RightToLeft (index 2) comes first, sit_idle1_Left and sit_idle3_Left must
        // follow.
        int first = Array.IndexOf(cycle, seen[0]);
        Assert.Equal(new[] { cycle[(first + 1) % 6], cycle[(first + 2) % 6] }, seen.Skip(1));
        // Two clicks on the left window must count only one hit and show the tigerhits style. The
        // tiger must then reach the left sit-to-idle clip.
        tiger.Find("WindowLeft").SendMessage("OnMouseDown");
        tiger.Find("WindowLeft").SendMessage("OnMouseDown");
        Assert.Equal("tigerhits", session.styleGui.texture.File);
        World.Until(() => tiger.animation.IsPlaying("sit_windowOut_SitToIdle_Left"));
        Assert.Equal(hits + 1, GameData.Current.GetCount("TigerHits"));
    }

    [Fact]
    public void TheDriverIsDressedAsItsPlayerAndLeansWithTheSteering()
    {
        GameSession session = Race();
        var driver = session.PlayerCar.GetComponentInChildren<PrepareRacer>();
        // The body and flag textures are checked by the last part of their paths.
        driver.Init("theme1/HD/body_red", string.Empty, "ghutrahelmet", "theme1/HD/flags/flag_ae");
        Assert.NotNull(driver.helmet.Find("ghutrahelmet"));
        Assert.Equal("body_red", driver.bodies[0].material.mainTexture.name);
        Assert.Equal("flag_ae", driver.flag.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture.name);

        // Steering at 0.6 for two frames must enable the right lean at normalized time 0.6, to two
        // decimals.
        Input.SetAxis("Horizontal", 0.6f);
        World.Frames(2);
        Input.ResetAll();
        AnimationState right = driver.animation["right"];
        Assert.True(right.enabled);
        Assert.Equal(0.6f, right.normalizedTime, 2);

        // A driver with no flag is still dressed and still leans.
        driver.flag = null;
        // Exceptions are counted across a second Init and three frames with the flag removed, and
        // the count must not grow.
        int exceptions = Engine.ExceptionCount;
        driver.Init("theme1/HD/body_blue", string.Empty, "ghutrahelmet", "theme1/HD/flags/flag_ae");
        Assert.Equal("body_blue", driver.bodies[0].material.mainTexture.name);
        World.Frames(3);
        Assert.Equal(exceptions, Engine.ExceptionCount);
    }

    [Fact]
    public void TheSnowOfTheSkiTrackIsLeftBehindInTheGarage()
    {
        Race(scene: "SkiDubaiDrift");
        // The ski track sets the Snow parameter. Loading the garage must clear it, and asking for
        // it with ParamError.None must then give null.
        Assert.True(SceneParameters.ParamExist("Snow"));
        World.Load("MainmenuGarage");
        Assert.False(SceneParameters.ParamExist("Snow"));
        Assert.Null(SceneParameters.ParamValue("Snow", ParamError.None));
    }

    [Fact]
    public void ThunderFlashesAndRumblesInTheNightTrack()
    {
        Race(scene: "Emirates");
        var thunder = GameObject.Find("Thunder");
        GameObject flash = thunder.transform.Find("Flash").gameObject;
        // Waits for the flash, then expects the thunder sound to be playing and the flash to be
        // off again 20 frames later.
        World.Until(() => flash.activeSelf);
        Assert.True(thunder.audio.isPlaying);
        World.Frames(20);
        Assert.False(flash.activeSelf);
    }

    [Fact]
    public void AnEagleComesToSitOnACarThatStaysStill()
    {
        GameSession session = Race();
        // With no input the car stays still. The eagle must arrive within Until's limit of 90 and
        // become a child of the car.
        World.Until(() => session.styleGui.texture.File == "eaglesits", 90f);
        Assert.Same(session.PlayerCar.transform, GameObject.Find("Eagle").transform.parent);
    }
}
