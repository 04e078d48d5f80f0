/*
 * Drives the game frame by frame through World, Engine and Input, then checks several areas: the
 * photo screens, scenery and car scripts, scheduled reminders, video recording, pad and
 * touch-stick input, and crash reporting. Most tests start from Race, which clears input, runs
 * RaceTests.Race to a started round and waits five more frames. The other tests reset the world
 * and load a scene themselves. Each test acts through clicks, key or axis changes and sent
 * messages, advances frames or steps, then asserts on objects found by path, on files under
 * persistentDataPath, on plugin counters and on Engine.ExceptionCount.
 */
using System;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;
using Object = UnityEngine.Object;

public class PhotoAndSceneryTests
{
    /// <summary>A free round after the intro (RaceTests.Race), with no pad plugged in.</summary>
    static GameSession Race()
    {
        // Input and joystick names are cleared before the round starts, so a pad or key left set
        // by an earlier test cannot act during it. The five extra frames run after gameStarted has
        // turned true.
        Input.ResetAll();
        Input.SetJoystickNames();
        GameSession session = RaceTests.Race();
        World.Frames(5);
        return session;
    }

    /// <summary>
    /// Builds a single object inside the same BeginBuild/EndBuild bracket that wraps the bench in
    /// the scenery test. The GameObject constructor adds each type in scripts as a component.
    /// </summary>
    static GameObject Obj(string name, params Type[] scripts)
    {
        Engine.BeginBuild();
        var go = new GameObject(name, scripts);
        Engine.EndBuild();
        return go;
    }

    /// <summary>
    /// The photo screens write their picture to this path. The photo test reads its first bytes and
    /// expects it as the imagePath of the last share. The gallery gets a second file under the
    /// Gallery folder.
    /// </summary>
    static string Picture { get { return Path.Combine(Application.persistentDataPath, "screenshot.jpg"); } }

    [Fact]
    public void PhotoButtonHidesTheControlsSavesThePictureAndSharesItUntilTheScreenIsTouched()
    {
        Race();
        var button = GameObject.Find("JSInGameMenu/Anchor - Director/Director Button");
        var speed = GameObject.Find("JSInGameMenu/Pause Button/Label").GetComponent<UILabel>();
        var camera = GameObject.Find("JSInGameMenu/Camera Button/Label").GetComponent<UILabel>();
        // Only labels that are enabled before the photo are kept, so the check after the exit
        // covers exactly the ones photo mode hid. The NotEmpty guard stops the All check from
        // passing trivially on an empty array.
        var hud = GameObject.Find("racingSystem").GetComponentsInChildren<UILabel>().Where(l => l.enabled).ToArray();
        Assert.NotEmpty(hud);
        // This label is turned off before the photo so that the check after the exit can show the
        // exit restores only what photo mode hid, instead of turning every label on.
        camera.enabled = false;
        // Baseline count, so the check below needs exactly one new share whatever earlier tests
        // added.
        int shared = NPBinding.Sharing.Shared.Count;

        UICamera.Click(button);
        World.Frames(5);
        // After five frames, photo mode has hidden the speed label and every saved HUD label. It
        // has also disabled the button's collider so it cannot be pressed again, and frozen time
        // with timeScale 0.
        Assert.False(speed.enabled || hud.Any(l => l.enabled));
        Assert.False(button.collider.enabled);
        Assert.Equal(0f, Time.timeScale);
        // The first four bytes of the written picture must match this fixed header. Take(4) also
        // fails the comparison if the file is shorter than four bytes.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Picture).Take(4));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Gallery", "DubaiDriftSnap_screenshot.jpg")));
        Assert.Equal(shared + 1, NPBinding.Sharing.Shared.Count);
        Assert.Equal(Picture, NPBinding.Sharing.Shared.Last().imagePath);
        Vector3 view = GameSession.instance.mainCamera.transform.position;
        // At 30 frames a second, 160 frames is about 5.3 s, just past the five seconds, so the
        // camera must have left the position saved above.
        World.Frames(160);
        Assert.NotEqual(view, GameSession.instance.mainCamera.transform.position); // circles the car after 5 s

        UICamera.Click(GameObject.Find("JSInGameMenu/SnapshotExit"));
        World.Frames(1);
        Assert.True(speed.enabled && hud.All(l => l.enabled));
        Assert.False(camera.enabled);
        Assert.True(button.collider.enabled);
        // GameObject.Find returns only active objects, so this passes whether the exit button was
        // destroyed or just deactivated.
        Assert.Null(GameObject.Find("JSInGameMenu/SnapshotExit"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SpectatorAndGaragePhotoScreensSaveThePictureToTheGallery()
    {
        Race();
        // Shows the spectator screen through GUIManager. One frame later its clone can be found by
        // path.
        Object.FindObjectOfType<GUIManager>().showWatcherGUI(true);
        World.Frames(1);
        UICamera.Click(GameObject.Find("WatcherGui(Clone)/Photo"));
        World.Frames(5);
        Assert.True(WatcherGui.instance.SnapShotMode);
        Assert.False(GameObject.Find("WatcherGui(Clone)/Watching").GetComponent<UILabel>().enabled);
        Assert.True(File.Exists(Picture));
        // Escape is held for one frame and then released. That must leave snapshot mode and bring
        // the Watching label back.
        Input.SetKey(KeyCode.Escape, true);
        World.Frames(1);
        Input.SetKey(KeyCode.Escape, false);
        Assert.False(WatcherGui.instance.SnapShotMode);
        Assert.True(GameObject.Find("WatcherGui(Clone)/Watching").GetComponent<UILabel>().enabled);

        // The garage part starts from a reset world and opens its photo screen in two clicks. The
        // Photo icon creates DirectorGarage, then the photo screen's own Photo button enters
        // snapshot mode.
        World.Reset();
        World.Load("MainmenuGarage");
        World.Frames(5);
        UICamera.Click(GameObject.Find("UI Root/GarageIcon/Photo"));
        World.Frames(2);
        Assert.NotNull(DirectorGarage.instance);
        UICamera.Click(GameObject.Find("UI Root/GaragePhoto/Photo"));
        World.Frames(5);
        Assert.True(DirectorGarage.instance.SnapShotMode);
        Assert.False(GameObject.Find("UI Root/GaragePhoto/Back/Label").GetComponent<UILabel>().enabled);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Gallery", "DubaiDriftSnap_screenshot.jpg")));
        // Exit and Back are clicked in the same frame. Two frames later the garage director's
        // instance must be null.
        UICamera.Click(GameObject.Find("UI Root/GaragePhoto/SnapshotExit"));
        UICamera.Click(GameObject.Find("UI Root/GaragePhoto/Back"));
        World.Frames(2);
        Assert.Null(DirectorGarage.instance);
    }

    [Fact]
    public void EveryCarCameraAndSceneryScriptRunsInTheRaceAndACrashExplodes()
    {
        // The four scripts the race scene places itself are only checked for presence here. The
        // bench below runs the rest.
        var session = Race();
        GameObject car = session.PlayerCar;
        Assert.NotNull(car.GetComponent<BrakeLight>());
        Assert.NotNull(car.GetComponent<CarLOD>());
        Assert.NotNull(session.cameraControl.GetComponent<DriftCam>());
        Assert.NotNull(GameObject.Find("Scenery/Water").GetComponent<AdjustClipOffset>());

        // The scripts no scene of the game places, each on an object beside the race.
        Engine.BeginBuild();
        // Parent of every test object. On creates each one as a child of it through Make.Obj, so
        // bench.transform.Find can reach them by name.
        var bench = new GameObject("Bench");
        GameObject On(string name, params Type[] scripts) { return Make.Obj(name, bench, scripts); }
        var spot = On("Spot", typeof(LookAtRealTarget)).transform;
        // A new object's forward is +z, which is 90° from +x. After two frames the check expects
        // 60° to 89°: a turn toward the aim at x = 10 that has begun but not finished.
        spot.GetComponent<LookAtRealTarget>().target = On("Aim").At3(new Vector3(10f, 0f, 0f)).transform;
        // Shaker, MapCamera, Walker, Forward, Atlas, WhenPrefs, IOS and Touch get no assertion of
        // their own. The final ExceptionCount of zero is the only check that they ran cleanly.
        On("Shaker", typeof(WHCameraRandomShaker), typeof(tst0), typeof(CameraHeight));
        On("MapCamera", typeof(Camera), typeof(CamLookAtTarget)).GetComponent<CamLookAtTarget>().target = car.transform;
        var walker = On("Walker", typeof(WalkAtClick)).GetComponent<WalkAtClick>();
        walker.pointObject = On("Point");
        walker.locomotionObject = On("Body", typeof(Animation));
        foreach (var clip in new[] { "walk", "idle" }) walker.locomotionObject.animation.AddClip(new AnimationClip { name = clip }, clip);
        walker.excludeObjectsHasComponent = new string[0];
        On("Forward", typeof(BoxCollider), typeof(ForwardOnMouseDown), typeof(ForwardOnCollision));
        var combine = On("Combined", typeof(CombineSkinnedMeshes));
        // One triangle of three zero vertices gives the combiner a child mesh. After 60 frames the
        // combined SkinnedMeshRenderer must hold a mesh.
        Make.Obj("Part", combine, typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[3], triangles = new[] { 0, 1, 2 } };
        combine.GetComponent<CombineSkinnedMeshes>().combineChildren = true;
        On("Atlas", typeof(atlasmaker));
        var controls = On("Controls", typeof(ActivateControl)).GetComponent<ActivateControl>();
        controls.keyboard = On("Keyboard"); controls.joypad = On("Joypad"); controls.joystick = On("Joystick"); controls.accelerometer = On("Accelerometer");
        // ByPref, Deactivate and DeactivateAll all act on the Controls children. After 60 frames
        // the joypad must be active and the accelerometer, listed in DeactivateAll, inactive.
        On("ByPref", typeof(ActivateFromPlayerPref)).GetComponent<ActivateFromPlayerPref>().activators =
            new[] { new ActivateFromPlayerPref.Activator { key = "ControlType", val = "Joypad", obj = controls.joypad } };
        On("Deactivate", typeof(DeactivateByName)).GetComponent<DeactivateByName>().searchName = "Keyboard";
        On("DeactivateAll", typeof(DeactivateGameObjects)).GetComponent<DeactivateGameObjects>().gameObjects = new[] { controls.accelerometer };
        var whenPrefs = On("WhenPrefs", typeof(DisableWhenPrefs)).GetComponent<DisableWhenPrefs>();
        whenPrefs.key = "NoSuchKey";
        whenPrefs.disableAt = "";
        On("IOS", typeof(EnableForIOSOnly)).GetComponent<EnableForIOSOnly>().list = new System.Collections.Generic.List<GameObject> { controls.joystick };
        On("Touch", typeof(GUITexture), typeof(HideUnhide)).GetComponent<HideUnhide>().hideOnTouchEnded = true;
        On("Fade", typeof(UISprite), typeof(FadeOutTexture));
        var ball = (IVisPrefabSpawnedTarget)On("Ball").AddComponent("TestBallSpawnScalar");
        Engine.EndBuild();
        World.Frames(2);
        Assert.InRange(Vector3.Angle(spot.forward, Vector3.right), 60f, 89f); // turns at its damping from Awake on
        bench.transform.Find("Controls").SendMessage("activateJoypad");
        bench.transform.Find("Fade").SendMessage("StartFading");
        // OnSpawned is called directly through the interface that the added component is cast to.
        // After 60 frames the ball's local scale must be exactly 10 on each axis.
        ball.OnSpawned(0f, 0f, 0f, 0.125f);
        World.Frames(60);
        Assert.Equal(Vector3.one * 10f, bench.transform.Find("Ball").localScale);
        Assert.NotNull(combine.GetComponent<SkinnedMeshRenderer>().sharedMesh);
        Assert.True(controls.joypad.activeSelf && !controls.accelerometer.activeSelf);

        // A tap on the car's window (the engine's mouse press on its collider) opens it: the glass slides down.
        Transform glass = car.transform.Find("Window/Glass");
        // The glass's closed height is read first. Thirty frames (about one second) after the
        // window's OnMouseDown, the glass must be more than 0.2 lower.
        float closed = glass.localPosition.y;
        car.transform.Find("Window").SendMessage("OnMouseDown");
        World.Frames(30);
        Assert.True(glass.localPosition.y < closed - 0.2f);

        // A wheel on fire leaves flames behind the moving car.
        car.SendMessage("FireToggle");
        // Five frames of 2-unit jumps move the car 10 units in all, giving the burning wheel
        // movement to leave flames behind.
        for (int i = 0; i < 5; i++) { car.transform.position += Vector3.forward * 2f; World.Frames(1); }
        Assert.NotNull(Object.FindObjectOfType<BackedSkinnedFlame>());

        // A crash into another car's body: the explosion, its fading light, the push, then gone.
        var other = Object.FindObjectsOfType<NetworkRigidbody>().First(r => r.gameObject != car).gameObject;
        Vector3 push = other.rigidbody.velocity;
        // A hand-built Collision is delivered as a message, with the other car's box collider and
        // one contact at the player's position. The other car's velocity must change at once,
        // before any frame runs.
        car.SendMessage("OnCollisionEnter", new Collision { collider = other.GetComponentInChildren<BoxCollider>(),
            contacts = new[] { new ContactPoint { point = car.transform.position, normal = Vector3.forward } } });
        Assert.NotEqual(push, other.rigidbody.velocity);
        World.Frames(15);
        // After 15 frames the explosion's light must be part way through its fade. One hundred
        // frames later the clone must be gone.
        var light = GameObject.Find("Explosion(Clone)").GetComponentInChildren<Light>();
        Assert.InRange(light.intensity, 0.1f, 7.9f);
        World.Frames(100);
        Assert.Null(GameObject.Find("Explosion(Clone)"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void RemindersAreScheduledAtStartAndCancelledAtTheNextStart()
    {
        World.Reset();
        // The notification list is cleared before loading so that only what this start schedules
        // is counted.
        EtceteraAndroid.ScheduledNotifications.Clear();
        World.Load("SplashScene");
        // ToList takes a snapshot, so the later comparison is against this start's entries and not
        // a live view of the list.
        World.Frames(95);
        var first = EtceteraAndroid.ScheduledNotifications.ToList();
        Assert.NotEmpty(first);
        Assert.All(first, n =>
        {
            // Adding one second lets a fire time just before the hour pass. For example, Friday
            // 17:59:59 plus 1 s is Friday 18:00:00, which is hour 18.
            DateTime at = n.fireTime.AddSeconds(1);
            Assert.Equal(DayOfWeek.Friday, at.DayOfWeek);
            Assert.Equal(18, at.Hour);
            Assert.Equal("Come back, your cars are getting dusty!", n.subtitle);
        });

        // A second start without a Reset must cancel the earlier reminders and schedule new ones.
        // The count stays the same and no key from the first list remains.
        World.Load("SplashScene");
        World.Frames(95);
        Assert.Equal(first.Count, EtceteraAndroid.ScheduledNotifications.Count);
        Assert.DoesNotContain(EtceteraAndroid.ScheduledNotifications, n => first.Any(f => f.key == n.key));
    }

    [Fact]
    public void RecordButtonCountsRealSecondsStopsAtThreeMinutesAndOpensTheSharingDialog()
    {
        Race();
        // Without TestRecordingSupported the record button stays inactive. The flag is set only
        // for the second round and cleared in finally, so it is off again even if an assertion
        // fails.
        Assert.False(Object.FindObjectOfType<GUIManager>().everyplaybutton.activeSelf);
        Everyplay.TestRecordingSupported = true;
        try
        {
            Race();
            var rec = Object.FindObjectOfType<GUIManager>().everyplaybutton;
            var label = rec.GetComponentInChildren<UILabel>();
            int dialogs = Everyplay.SharingModalShown;
            // Reads the VideoRecorded counter, or 0 when the key is absent.
            Func<int> videos = () => GameData.Current.counters.TryGetValue("VideoRecorded", out int n) ? n : 0;
            int recorded = videos();
            Time.timeScale = 0f; // the race held still: the counter runs on real time

            UICamera.Click(rec);
            Assert.True(Everyplay.IsRecording());
            Assert.Equal("Recordingicon", rec.GetComponentInChildren<UISlicedSprite>().spriteName);
            // The test expects one counted second per step. Three steps show 0:3, with the seconds
            // not zero-padded.
            for (int i = 0; i < 3; i++) Engine.Step(1.01f);
            Assert.Equal("0:3", label.text);
            // A manual stop resets the label to REC and opens the sharing dialog once, but leaves
            // VideoRecorded unchanged.
            UICamera.Click(rec);
            Assert.False(Everyplay.IsRecording());
            Assert.Equal("REC", label.text);
            Assert.Equal(dialogs + 1, Everyplay.SharingModalShown);
            Assert.Equal(recorded, videos());

            // After 179 steps the label shows 2:59. The 180th step reaches three minutes and stops
            // recording by itself. Only this timed stop raises VideoRecorded, and it tags the
            // video with the level name.
            UICamera.Click(rec);
            for (int i = 0; i < 179; i++) Engine.Step(1.01f);
            Assert.Equal("2:59", label.text);
            Engine.Step(1.01f);
            Assert.False(Everyplay.IsRecording());
            Assert.Equal(recorded + 1, videos());
            Assert.Equal("ParkingDrift", Everyplay.Metadata["level"]);
        }
        finally { Everyplay.TestRecordingSupported = false; }
    }

    [Fact]
    public void PadConnectsWithinASecondAndEachPressActsOnce()
    {
        var session = Race();
        var moga = RelayMoga.instance;
        // The session carries no Moga_Input component. The pad is followed through
        // RelayMoga.instance.
        Assert.Null(session.GetComponent<Moga_Input>());
        var car = session.PlayerCar.GetComponent<CarControl>();
        bool lights = car.lightsOn;
        // Holding the plus axis before any pad is named must leave the lights unchanged.
        Input.SetAxis("Android_Plus_X", -1f);
        World.Frames(2);
        Assert.Equal(lights, car.lightsOn);

        // Naming a joystick connects the pad within 35 frames. The still-held axis then toggles
        // the lights on the next frame, but not again over five more frames, until it is released
        // to 0 and pressed again.
        Input.SetJoystickNames("Moga Pro");
        World.Frames(35);
        Assert.True(moga.connected);
        Assert.True(GameData.Current.counters["MogaInitialized"] > 0);
        World.Frames(1);
        Assert.Equal(!lights, car.lightsOn);
        World.Frames(5);
        Assert.Equal(!lights, car.lightsOn);
        Input.SetAxis("Android_Plus_X", 0f);
        World.Frames(1);
        Input.SetAxis("Android_Plus_X", -1f);
        World.Frames(1);
        Assert.Equal(lights, car.lightsOn);

        // Button 5 steps to the next camera view and wraps past the last offset. With four
        // offsets, view 3 would go to 0.
        int view = session.cameraControl.m_currCamera;
        Input.SetKey(KeyCode.JoystickButton5, true);
        World.Frames(1);
        Input.SetKey(KeyCode.JoystickButton5, false);
        Assert.Equal((view + 1) % session.cameraControl.offsets.Length, session.cameraControl.m_currCamera);

        // Setting EnableMoga to false must disconnect the pad within 35 frames. Input and joystick
        // names are cleared afterwards.
        PlayerPrefsWrapper.SetString("EnableMoga", "false");
        World.Frames(35);
        Assert.False(moga.connected);
        Input.ResetAll();
        Input.SetJoystickNames();
    }

    [Fact]
    public void TouchStickSelectsTheCommandTheFingerIsDraggedTo()
    {
        World.Reset();
        Input.ResetAll();
        // The stick is built alone in a reset world with four commands, of which only the names
        // are set.
        var stick = Obj("Stick", typeof(motionsStick)).GetComponent<motionsStick>();
        stick.effectiveArea = new Rect(0f, 0f, 0.5f, 1f);
        stick.commands = new[] { "Up", "Left", "Down", "Right" }.Select(c => new motionsStick.joystickcommand { command = c }).ToArray();
        // Pressing at y = 100 and dragging to y = 60 moves the finger 40 pixels down, since screen
        // y grows upward. Down must then be active and Up not.
        Input.mousePosition = new Vector3(100f, 100f, 0f);
        Input.SetMouseButton(0, true);
        World.Frames(1);
        Input.mousePosition = new Vector3(100f, 60f, 0f);
        World.Frames(1);
        // OnGUI is invoked once by message before the static query reads the result.
        stick.SendMessage("OnGUI");
        var force = Vector2.zero;
        Assert.True(motionsStick.getForceActive("Down", ref force));
        Assert.False(motionsStick.getForceActive("Up", ref force));

        // Lifting the finger must clear the active command.
        Input.SetMouseButton(0, false);
        World.Frames(1);
        Assert.False(motionsStick.getForceActive("Down", ref force));
        Input.ResetAll();
    }

    [Fact]
    public void CrashReportingStartsWithTheGameAndTheCrashButtonThrowsIntoTheLog()
    {
        World.Reset();
        World.Load("SplashScene");
        // Loading the splash scene on its own must start crash reporting and leave a CrashLog
        // object.
        Assert.True(UnityEngine.CrashLog.CrashReporting.IsInitialized);
        Assert.NotNull(GameObject.Find("CrashLog"));

        World.Load("MainmenuGarage");
        var crash = Obj("Crash", typeof(BoxCollider), typeof(CrashApp), typeof(Debugger));
        var fps = Obj("FPS", typeof(UILabel), typeof(FPSNGUILabel)).GetComponent<UILabel>();
        Engine.BeginBuild();
        // Built with a null parent and a child label. After five frames the label must read Error,
        // and 30 frames later the object must be inactive.
        var test = Make.Obj("ConnectingTesting", null, typeof(ConnectingTesting)).GetComponent<ConnectingTesting>();
        test.message = Make.Label("Message", test.gameObject);
        Engine.EndBuild();
        World.Frames(5);
        Assert.Equal("Error", test.message.text);
        World.Frames(30);
        Assert.False(test.gameObject.activeSelf);
        Assert.InRange(int.Parse(fps.text), 29, 32); // frames counted over a real second
        // One click on the crash object must add exactly one exception to the engine's count.
        int before = Engine.ExceptionCount;
        UICamera.Click(crash);
        Assert.Equal(before + 1, Engine.ExceptionCount);
    }
}
