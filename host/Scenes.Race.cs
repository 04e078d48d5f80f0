// The race scenes, the tracks of "trackslist" (ParkingDrift, Emirates, AirportDrift, SkiDubaiDrift, SoccerDrift): the
// session object "MAIN" with its modes, the spawn and cone points, the cameras, the intro countdown, the in-race HUD
// ("racingSystem"), the controls ("JSInGameMenu", which holds the GUIManager) with the pause menu, the boards
// ("Scorring"), the performance menu, the timed track, the dune climb, the ground, the portal spawner, the supply point, a
// wall, the AI cars, the eagle, the night's thunder, the arena's football, and the physics step (Unity's part).
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds each race scene's objects in code and wires them into one GameSession on "MAIN". Race
    /// makes the shared objects, then calls its helpers in an order they rely on. RaceHud makes
    /// "racingSystem" and Boards makes "Scorring", and later helpers find both roots by name.
    /// Controls fills "JSInGameMenu", whose GUIManager must already exist for RaceHud. The scene
    /// name picks the extras: a snow color for SkiDubaiDrift, Thunder for Emirates and Football for
    /// SoccerDrift. PhysicsStep then advances the physics once per fixed step.
    /// </summary>
    [Scene("ParkingDrift"), Scene("Emirates"), Scene("AirportDrift"), Scene("SkiDubaiDrift"), Scene("SoccerDrift")]
    static void Race(string scene)
    {
        // A GameManager is made only when none is found, so reloading a race never leaves two of
        // them.
        if (Object.FindObjectOfType<GameManager>() == null) Make.Obj("GameManager", null, typeof(GameManager));
        Make.Obj("Physics", null, typeof(PhysicsStep));
        var parameters = Make.Obj("SceneParameters", null, typeof(SceneParameters)).GetComponent<SceneParameters>();
        // The general parameter list is set to an empty array. Only SkiDubaiDrift also gets a
        // color entry, the white "Snow".
        parameters.parameters = new SceneParameters.parameter[0];
        if (scene == "SkiDubaiDrift")
            parameters.colorParameter = new[] { new SceneParameters.ColorParameter { name = "Snow", value = Color.white } };

        // MAIN's body (kinematic) is what lets the session show the trick readouts. The GUIManager starts before the
        // session, which shows and hides the HUD from its own Start.
        var main = Make.Obj("MAIN", null, typeof(Rigidbody));
        main.rigidbody.isKinematic = true;
        // The GUIManager has to sit on "JSInGameMenu" before RaceHud and Controls run, because
        // both fetch it from there.
        Make.UiRoot("JSInGameMenu").AddComponent<GUIManager>();
        foreach (var t in new[] { typeof(PhotonView), typeof(RelayGUIInput), typeof(CarMain), typeof(GameSession), typeof(InitializeFreeMode),
            typeof(InitializeTimeTrialMode), typeof(InitializeMultiplayerTimeTrialMode) })
            main.AddComponent(t);
        // The three mode initializers are added disabled. Unity calls Start and Update on none of
        // them until one is enabled, so no mode runs until its initializer is switched on.
        main.GetComponent<InitializeFreeMode>().enabled = false;
        main.GetComponent<InitializeTimeTrialMode>().enabled = false;
        main.GetComponent<InitializeMultiplayerTimeTrialMode>().enabled = false;
        var session = main.GetComponent<GameSession>();
        Make.Obj("spawnPosition", null);
        // The cone spawn point is 60 units along z from the origin, the same z as the centre of
        // the timed track's middle trigger.
        Make.Obj("coneSpawnPoint", null).transform.position = new Vector3(0f, 0f, 60f);

        // Cameras: the chase rig (its CameraControl, the look-at camera, the boost effect) with "MainCamera".
        var rig = Make.Obj("interiorCam", null, typeof(Animator), typeof(CameraControl), typeof(InteriorSwitch), typeof(CamSmoothLookAtFromPos), typeof(BoostCamera));
        // The camera is a child of the rig, so it follows the chase rig. The "MainCamera" tag is
        // what Unity's Camera.main looks up.
        var mainCamera = Make.Obj("MainCamera", rig, typeof(Camera), typeof(AudioListener), typeof(LookAtTheTarget));
        mainCamera.tag = "MainCamera";
        // The session keeps direct references to each camera part, so it never has to search the
        // scene for them.
        session.mainCamera = mainCamera;
        session.interiorCam = rig.GetComponent<InteriorSwitch>();
        session.cameraControl = rig.GetComponent<CameraControl>();
        session.camLookAt = rig.GetComponent<CamSmoothLookAtFromPos>();
        session.boostCamera = rig.GetComponent<BoostCamera>();
        session.smLookAt = mainCamera.GetComponent<LookAtTheTarget>();

        // This order matters because later steps look objects up by name. Intro, TimedTrack and
        // Dunes find "racingSystem", which RaceHud makes. TimedTrack, Dunes and Football find
        // "Scorring", which Boards makes. Intro finds the camera and pause buttons, which Controls
        // makes. Reordering these calls would make those lookups return null.
        RaceHud(session, main);
        Controls(session, main);
        Boards(session);
        Intro(main);
        PerformanceMenu();
        TimedTrack();
        Dunes();
        // The ground the casts hit (the stand-in's plane), on the layer the portals and cone locators drop onto.
        var ground = Make.Obj("Ground", null, typeof(Collider));
        ground.layer = Layer("ground");
        Physics.ground = ground.collider;
        // The portal spawner takes a layer mask, not a layer number. If Layer returned 8, the mask
        // would be 1 << 8 = 256.
        Make.Obj("PortalSpawner", null, typeof(PortalSpawner)).GetComponent<PortalSpawner>().layerGround = 1 << ground.layer;
        var wall = Make.Obj("Wall", null, typeof(BoxCollider)).At3(new Vector3(12f, 1f, 0f));
        wall.layer = Layer("wall");
        // The wall sits at x = 12 and is 1 wide and 2 high. Its 200 length along z spans z -100 to
        // 100 around its centre.
        wall.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 200f);
        var preloaded = Make.Obj("preloadedEffect", null);
        foreach (var effect in new[] { "TNT", "Default" })
            Make.Obj(effect, preloaded, typeof(ShatterScreen)).SetActive(false);

        var ai = Make.Obj("AI", null, typeof(PhotonView), typeof(InstantiateAI)).GetComponent<InstantiateAI>();
        // Level i lists i + 1 cars: index 0 has the Patrol only, and index 2 has Patrol, Godzilla
        // and Furai.
        ai.Levels = new[] { Opponents("NissanPatrol"), Opponents("NissanPatrol", "Godzilla"), Opponents("NissanPatrol", "Godzilla", "Furai") };
        // There are three spawn points, one for each car of the largest level, at x = -6, -10 and
        // -14, spaced 4 apart.
        for (int i = 0; i < 3; i++) Make.Obj("spawn" + i, ai.gameObject).transform.position = new Vector3(-6f - 4f * i, 0f, 0f);

        var eagle = Make.Obj("Eagle", null, typeof(BoxCollider), typeof(Eagle)).GetComponent<Eagle>();
        // The eagle's box is a trigger, so cars pass through it instead of colliding.
        eagle.GetComponent<BoxCollider>().isTrigger = true;
        eagle.transform.position = new Vector3(30f, 0f, 30f);
        Make.Obj("Body", eagle.gameObject, typeof(Animator));
        // The eagle gets one landing point and one flying point, each created as its own root
        // object.
        eagle.LandPoints = new[] { Make.Obj("Land", null).At3(new Vector3(40f, 5f, 40f)).transform };
        eagle.FlyingPoints = new[] { Make.Obj("Fly", null).At3(new Vector3(20f, 30f, 60f)).transform };
        if (scene == "Emirates") Thunder();
        if (scene == "SoccerDrift") Football();
    }

    /// <summary>
    /// Wraps a list of car names into one level entry for InstantiateAI.
    /// </summary>
    static InstantiateAI.CarsInluded Opponents(params string[] cars) { return new InstantiateAI.CarsInluded { carNames = cars }; }

    /// <summary>The HUD of the round: time, cones, game over, the trick and race popups, XP and likes.</summary>
    static void RaceHud(GameSession session, GameObject main)
    {
        var hud = Make.UiRoot("racingSystem");
        session.timeLeftLabel = Make.Label("TimeLeft", hud);
        session.countLabel = Make.Label("ConeCount", hud);
        session.timeIcon = Make.Obj("TimeIcon", hud, typeof(UISprite));
        session.coneIcon = Make.Obj("ConeIcon", hud, typeof(UISprite));
        session.gameOverLabel = Make.Label("GameOver", hud, "GAME OVER");
        // TotalTime is a child of the GameOver label, so it shows and hides along with it.
        session.totalTimeLabel = Make.Label("TotalTime", session.gameOverLabel.gameObject);
        session.winnerLabel = Make.Label("Winner", hud);
        session.restartCountdown = Make.Label("RestartCountdown", hud);
        // Each button sends its named message to MAIN. "Skip Intro" and "Start" both send
        // SessionStart.
        session.restartSingle = Make.Send("Restart", hud, main, "ResetLevel").AddComponent<UIImageButton>();
        session.restartButton = Make.Send("RestartMulti", hud, main, "sendRestartGameRPC").AddComponent<UIImageButton>();
        session.skipIntroButton = Make.Send("Skip Intro", hud, main, "SessionStart").AddComponent<UIImageButton>();
        session.startMultButton = Make.Send("Start", hud, main, "SessionStart").AddComponent<UIImageButton>();
        session.resultLikeButton = Make.Send("Like", hud, main, "OnResultLike");
        session.openReplayButton = Make.Button("Open Replay", hud);
        var tutorials = Make.Obj("Tutorials", hud);
        session.freeModeTutorials = Tutorials(tutorials, "Free");
        session.timetrialTutorials = Tutorials(tutorials, "Easy", "Medium", "Hard", "Wars");
        session.multiTutorials = Tutorials(tutorials, "Multi");
        session.footballTutorials = Tutorials(tutorials, "Football");
        session.spectatorTutorials = Tutorials(tutorials, "Spectator");
        session.styleGui = Popup("StyleGui", hud);
        session.donutGui = Popup("DonutGui", hud);
        session.wheelieGui = Popup("WheelieGui", hud);
        // This finds the GUIManager that Race added to "JSInGameMenu", so it depends on that step
        // running first.
        var gui = GameObject.Find("JSInGameMenu").GetComponent<GUIManager>();
        gui.xpAnimation = Make.Obj("XpAnimation", hud);
        Make.Label("Xpcount", gui.xpAnimation);
        gui.likesAnimation = Make.Obj("LikesAnimation", hud);
        gui.likeLabel = Make.Label("Like", gui.likesAnimation);
        gui.hangoutChat = Make.Obj("HangoutChat", hud);
        gui.spectatorChat = Make.Obj("SpectatorChat", hud);
        gui.raceTimerButton = Make.Button("Race Timer", hud);
        gui.ChangeTargetButton = Make.Button("Change Target", hud, typeof(ChangeTarget)).GetComponent<ChangeTarget>();
        gui.acceleratePowerLabel = Make.Label("AcceleratePower", hud);
        gui.widgetsToMoveForAd = new UIAnchor[0];
        // These objects start inactive, the single-player restart button among them.
        foreach (var go in new[] { gui.xpAnimation, gui.likesAnimation, gui.hangoutChat, gui.spectatorChat, gui.raceTimerButton, session.restartSingle.gameObject })
            go.SetActive(false);
    }

    /// <summary>The tutorial pages of a mode, shown over the intro the first time (hidden until then).</summary>
    static GameObject[] Tutorials(GameObject parent, params string[] names)
    {
        // There is one page per name, kept in the order given. The time trial, for example, gets
        // four pages, Easy to Wars at indices 0 to 3.
        var pages = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            pages[i] = Make.Label("Tutorial" + names[i], parent, "Tutorial: " + names[i] + " (Return to start)").gameObject;
            pages[i].SetActive(false);
        }
        return pages;
    }

    /// <summary>A trick popup: a label, a picture, its sound and animation (TimedObject).</summary>
    static TimedObject Popup(string name, GameObject parent)
    {
        var go = Make.Obj(name, parent, typeof(AudioSource), typeof(Animation));
        // The popup sound is the "popup" clip loaded from Resources.
        go.audio.clip = Resources.Load<AudioClip>("popup");
        var popup = go.AddComponent<TimedObject>();
        popup.label = Make.Label("Label", go);
        popup.texture = Make.Obj("Picture", go, typeof(UITexture), typeof(UITextureDynamic)).GetComponent<UITextureDynamic>();
        popup.texture.File = string.Empty;
        return popup;
    }

    /// <summary>The controls: the count buttons (NOS, smoke, effect, slow motion) with their bars, launch, portal, supply,
    /// the car's tools, pause and camera, the speedometer, and the pause menu. The recording button's corner ("Anchor - FPS")
    /// is a root of its own, as what is kept across levels there must not keep the controls.</summary>
    static void Controls(GameSession session, GameObject main)
    {
        var ui = GameObject.Find("JSInGameMenu");
        var left = Make.Obj("Anchor - Bottom Left - CarControls", ui);
        var right = Make.Obj("Anchor - Bottom Right - CarControls", ui);
        // There are eight count buttons. Each touch button and its PC twin send the same message
        // to MAIN. Each call returns the button and hands its bar back through out, which fills
        // two session fields at once.
        session.nosButton = CountButton("Nos Button", right, main, "NosButtonClicked", out session.ppGuiNos);
        session.smokeButton = CountButton("SmokeButton", right, main, "SmokeButtonClicked", out session.ppGuiSmoke);
        session.effectsButton = CountButton("EffectButton", right, main, "EffectButtonClicked", out session.ppGuiEffect);
        session.slowmoButton = CountButton("Slow Button", right, main, "SlowButtonClicked", out session.ppGuiSlow);
        session.nosButtonPC = CountButton("Nos Button PC", right, main, "NosButtonClicked", out session.ppGuiNosPC);
        session.smokeButtonPC = CountButton("SmokeButton PC", right, main, "SmokeButtonClicked", out session.ppGuiSmokePC);
        session.effectsButtonPC = CountButton("EffectButton PC", right, main, "EffectButtonClicked", out session.ppGuiEffectPC);
        session.slowmoButtonPC = CountButton("Slow Button PC", right, main, "SlowButtonClicked", out session.ppGuiSlowPC);
        session.launchButton = Make.Button("Launch Button", left, typeof(ProgressButton)).GetComponent<ProgressButton>();
        // Two UIButtonMessage components on one button split the launch into a LaunchPress message
        // on press and a LaunchRelease message on release.
        var launch = session.launchButton.gameObject.AddComponent<UIButtonMessage>();
        launch.target = main; launch.functionName = "LaunchPress"; launch.trigger = UIButtonMessage.Trigger.OnPress;
        launch = session.launchButton.gameObject.AddComponent<UIButtonMessage>();
        launch.target = main; launch.functionName = "LaunchRelease"; launch.trigger = UIButtonMessage.Trigger.OnRelease;
        session.launchButton.gameObject.SetActive(false);
        session.portalButton = Make.Send("Portal Button", left, main, "TogglePortal");
        Make.Obj("icon", session.portalButton, typeof(UISprite));
        // This takes the first UILabel under the portal button, and it runs before the progress
        // bar child is added.
        session.portalLabel = session.portalButton.GetComponentInChildren<UILabel>();
        session.portalProgress = ProgressBar("Progress", session.portalButton);
        session.supplyButton = Make.Send("Supply Button", left, main, "ToggleSupply");
        Make.Obj("icon", session.supplyButton, typeof(UISprite));
        session.supplyLabel = session.supplyButton.GetComponentInChildren<UILabel>();
        session.supplyProgress = ProgressBar("Progress", session.supplyButton);
        session.supplyButton.SetActive(false);
        // The supply point sits 15 units along z. It is given the prefab name "SupplyCrate" and a
        // destroyAfter value of 20.
        var supplies = Make.Obj("SupplySpawnPoint", null, typeof(SupplySpawnPoint)).At3(new Vector3(0f, 0f, 15f));
        supplies.GetComponent<SupplySpawnPoint>().prefab = "SupplyCrate";
        supplies.GetComponent<SupplySpawnPoint>().destroyAfter = 20;
        session.axleButton = Make.Send("Axle Button", left, main, "ToggleAxle");
        session.sirenButton = Make.Send("Siren Button", left, main, "ToggleSiren").AddComponent<ProgressButton>();
        session.vanishButton = Make.Send("Vanish Button", left, main, "ToggleVanish").AddComponent<ProgressButton>();

        var gui = ui.GetComponent<GUIManager>();
        var pause = Make.Send("Pause Button", ui, main, "PauseGame");
        // The camera button sends "Next" to the CameraControl's object, not to MAIN.
        var camera = Make.Send("Camera Button", ui, session.cameraControl.gameObject, "Next");
        var speedo = Make.Obj("Speedometer", ui);
        var director = Make.Obj("Anchor - Director", ui);
        gui.directorButton = Make.Button("Director Button", director);
        var fps = Make.Obj("Anchor - FPS", null);
        gui.everyplaybutton = Make.Button("Everyplay Button", fps);
        var health = Make.Obj("CarHealthMobile", ui);
        health.SetActive(false);
        gui.CameraButton = camera;
        gui.proModeButton = Make.Button("ProMode Button", ui);
        gui.leaderboardButton = Make.Button("Leaderboard Button", ui);
        // These are the nine control objects GUIManager keeps to restore. They include the "Anchor
        // - FPS" root, which is not under JSInGameMenu.
        gui.restoreObjects = new[] { left, right, speedo, director, fps, camera, health, pause, gui.leaderboardButton };

        var menu = Make.Obj("PauseMenu", ui);
        // Resume and the Pause button send the same PauseGame message to MAIN.
        Make.Send("Resume Button", menu, main, "PauseGame");
        Make.Button("Main Menu Button", menu, typeof(MainMenuButton));
        gui.pauseMenuObject = menu;
        // The pause menu starts hidden.
        menu.SetActive(false);
    }

    /// <summary>
    /// Builds a message button and adds a ProgressButton that uses the button's label. It adds a
    /// hidden "InUse" child, and hands back a progress bar through out.
    /// </summary>
    static ProgressButton CountButton(string name, GameObject parent, GameObject main, string function, out progressBarGUI bar)
    {
        var button = Make.Send(name, parent, main, function);
        var progress = button.AddComponent<ProgressButton>();
        progress.label = button.GetComponentInChildren<UILabel>();
        progress.inUseObject = Make.Obj("InUse", button);
        progress.inUseObject.SetActive(false);
        bar = ProgressBar("Progress", button);
        return progress;
    }

    static progressBarGUI ProgressBar(string name, GameObject parent)
    {
        var bar = Make.Obj(name, parent, typeof(progressBarGUI)).GetComponent<progressBarGUI>();
        // The bar component is given the transform of its child sprite "Bar".
        bar.bar = Make.Obj("Bar", bar.gameObject, typeof(UISprite)).transform;
        return bar;
    }

    /// <summary>The ranking boards (time trial and clubs, the other club, the rally).</summary>
    static void Boards(GameSession session)
    {
        var ui = Make.UiRoot("Scorring");
        // The session stores the boards as UIAnchor references, so Board returns that component
        // rather than the RankBoard.
        session.rankObject = Board("RankBoard", ui);
        session.rankObject2 = Board("RankBoard2", ui);
        session.rankObjectRally = Board("RankBoardRally", ui);
    }

    static UIAnchor Board(string name, GameObject parent)
    {
        var go = Make.Obj(name, parent, typeof(UIAnchor), typeof(RankBoard));
        var board = go.GetComponent<RankBoard>();
        board.titleLabel = Make.Label("Title", go);
        // Each board has six row labels, Row0 to Row5, and the board starts hidden.
        board.rows = new UILabel[6];
        for (int i = 0; i < board.rows.Length; i++) board.rows[i] = Make.Label("Row" + i, go);
        board.swapButton = Make.Button("Swap", go);
        go.SetActive(false);
        return go.GetComponent<UIAnchor>();
    }

    /// <summary>The intro: the fly-by's start point and the 3-2-1-GO sprites (PlayMakerProxy).</summary>
    static void Intro(GameObject main)
    {
        var ui = GameObject.Find("racingSystem");
        var proxy = Make.Obj("PlayMaker", ui, typeof(PlayMakerProxy)).GetComponent<PlayMakerProxy>();
        proxy.MAIN = main;
        // The fly-by starts from (0, 20, -30), which is 20 units up and 30 behind the origin.
        proxy.tTime = 2f;
        proxy.camStartPosition = Make.Obj("camStartPosition", null).At3(new Vector3(0f, 20f, -30f)).transform;
        proxy.sprite3 = Make.Label("3", proxy.gameObject, "3").gameObject;
        proxy.sprite2 = Make.Label("2", proxy.gameObject, "2").gameObject;
        proxy.sprite1 = Make.Label("1", proxy.gameObject, "1").gameObject;
        proxy.spriteGo = Make.Label("Go", proxy.gameObject, "GO").gameObject;
        proxy.spriteGoFootball = Make.Label("GoFootball", proxy.gameObject, "KICK OFF").gameObject;
        // All five countdown labels start hidden.
        foreach (var s in new[] { proxy.sprite3, proxy.sprite2, proxy.sprite1, proxy.spriteGo, proxy.spriteGoFootball }) s.SetActive(false);
        // These paths only resolve because Controls created both buttons as direct children of
        // JSInGameMenu.
        proxy.CameraButton = GameObject.Find("JSInGameMenu/Camera Button");
        proxy.pauseButton = GameObject.Find("JSInGameMenu/Pause Button");
    }

    /// <summary>The performance menu of the developers (RacingPerformanceChecker) and its labels.</summary>
    static void PerformanceMenu()
    {
        var root = Make.Obj("performanceChecker", null);
        var ui = Make.Obj("UI Root (2D)", root, typeof(Camera), typeof(UICamera));
        var checker = root.AddComponent<RacingPerformanceChecker>();
        // This walks the public fields of RacingPerformanceChecker by reflection. For each field
        // of type UILabel it makes a button named after the field, sending the action from Actions
        // to the root, and stores that button's label in the field.
        foreach (var f in typeof(RacingPerformanceChecker).GetFields())
            if (f.FieldType == typeof(UILabel)) f.SetValue(checker, Make.Send(f.Name, ui, root, Actions(f.Name)).GetComponentInChildren<UILabel>());
    }

    static string Actions(string label)
    {
        // Only three field names are mapped to an action, and every other name gets null.
        switch (label)
        {
            case "guiLabel": return "HideAllGUI";
            case "terrainLabel": return "HideShowTerrain";
            case "carsLabel": return "HideAICars";
            default: return null;
        }
    }

    /// <summary>The timed track: start, the timed stretch and the finish (RaceManager), with its popup and best time.</summary>
    static void TimedTrack()
    {
        var track = Make.Obj("Race", null, typeof(RaceManager));
        var race = track.GetComponent<RaceManager>();
        // The gates sit at z 20, 60 and 100. The middle box is 60 long, so it spans z 30 to 90,
        // between the start and finish gates.
        race.enterTrigger = Trigger<RaceEnterTrigger>("RaceEnter", track, new Vector3(0f, 0f, 20f));
        race.stayTrigger = Trigger<RaceStayTrigger>("RaceStay", track, new Vector3(0f, 0f, 60f), new Vector3(10f, 6f, 60f));
        race.exitTrigger = Trigger<RaceExitTrigger>("RaceExit", track, new Vector3(0f, 0f, 100f));
        race.raceGui = Popup("RaceGui", GameObject.Find("racingSystem"));
        var board = Make.Obj("RaceBoard", GameObject.Find("Scorring"));
        // The best time and best player are kept as one-element label arrays.
        race.highscoreLabel = new[] { Make.Label("BestTime", board) };
        race.nameLabel = new[] { Make.Label("BestPlayer", board) };
        race.arrow = Make.Obj("Arrow", track);
        race.path = Make.Obj("Path", track);
    }

    /// <summary>The dune climb: enter, climb and top (DuneManager), and the sand that drags the car (DunesTrigger).</summary>
    static void Dunes()
    {
        var dune = Make.Obj("Dune", null, typeof(DuneManager));
        var dm = dune.GetComponent<DuneManager>();
        // The dune gates run along x at 80, 120 and 160. The 70-wide middle box spans x 85 to 155.
        dm.enterTrigger = Trigger<DuneEnterTrigger>("DuneEnter", dune, new Vector3(80f, 0f, 0f));
        dm.stayTrigger = Trigger<DuneStayTrigger>("DuneStay", dune, new Vector3(120f, 0f, 0f), new Vector3(70f, 6f, 10f));
        dm.exitTrigger = Trigger<DuneExitTrigger>("DuneExit", dune, new Vector3(160f, 0f, 0f));
        dm.dunesGui = Popup("DunesGui", GameObject.Find("racingSystem"));
        var board = Make.Obj("DuneBoard", GameObject.Find("Scorring"));
        dm.highscoreLabel = new[] { Make.Label("BestTime", board) };
        dm.nameLabel = new[] { Make.Label("BestPlayer", board) };
        var sand = Trigger<DunesTrigger>("Sand", dune, new Vector3(120f, 0f, 20f), new Vector3(70f, 6f, 20f));
        // The sand box is tilted by -20 degrees about x.
        sand.transform.rotation = Quaternion.Euler(-20f, 0f, 0f);
        sand.dunesGui = Popup("SandGui", GameObject.Find("racingSystem"));
    }

    /// <summary>
    /// Without a size, the box is 10 by 6 by 2, a thin gate. The collider is set up as a trigger
    /// before the component T is added, and that new component is what gets returned.
    /// </summary>
    static T Trigger<T>(string name, GameObject parent, Vector3 position, Vector3? size = null) where T : Component
    {
        var go = Make.Obj(name, parent, typeof(BoxCollider));
        go.transform.position = position;
        var box = go.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size ?? new Vector3(10f, 6f, 2f);
        return go.AddComponent<T>();
    }

    static void Thunder()
    {
        var go = Make.Obj("Thunder", null, typeof(AudioSource));
        var flash = Make.Obj("Flash", go);
        flash.SetActive(false);
        var thunder = go.AddComponent<Thunder>();
        // The flash object is handed to Thunder while it is still inactive.
        thunder.Thunderprefab = flash;
        thunder.ThunderSound = new[] { Resources.Load<AudioClip>("thunder") };
        thunder.ThunderSound[0].length = 3f;
    }

    static void Football()
    {
        var football = Make.Obj("Football", null, typeof(FootballGameController)).GetComponent<FootballGameController>();
        // The goals sit 50 units either side of the origin along z, and the centre spawn is at z
        // 20.
        football.redGoal = Make.Obj("RedGoal", football.gameObject).At3(new Vector3(0f, 0f, 50f));
        football.blueGoal = Make.Obj("BlueGoal", football.gameObject).At3(new Vector3(0f, 0f, -50f));
        football.CenterSpawn = Make.Obj("CenterSpawn", football.gameObject).At3(new Vector3(0f, 0f, 20f)).transform;
        var board = Make.Obj("FootballBoard", GameObject.Find("Scorring"));
        football.redScoreLabel = Make.Label("Red", board);
        football.blueScoreLabel = Make.Label("Blue", board);
        // The goal marker is a separate root object, not a child of the football controller.
        Make.Obj("GoalMarker", null, typeof(GoalMarker));
    }
}

/// <summary>Unity's physics step, which the engine stand-in leaves to the host: bodies move, triggers fire.</summary>
public class PhysicsStep : MonoBehaviour
{
    /// <summary>
    /// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so each step advances
    /// the physics by exactly one fixed interval.
    /// </summary>
    void FixedUpdate() { Physics.Simulate(Time.deltaTime); }
}
