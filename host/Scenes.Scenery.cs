// The scripts on cars, cameras and scenery, photo mode, video recording, controllers, reminders and crash reporting,
// added to the scenes other areas build ([SceneAddon]): only the objects and references these scripts bind.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>The start's services that live across scenes: reminder notifications and crash reporting.</summary>
    [SceneAddon("SplashScene")]
    static void StartServices()
    {
        new GameObject("LocalNotificationWrapper", typeof(LocalNotificationWrapper));
        new GameObject("CrashLog", typeof(CrashLog));
    }

    /// <summary>The race scenes (those with a session and its HUD): photo mode, the record button, the
    /// pad, the camera rig's extras and motion blur, the drone camera, the track's scenery, and the parts of the player's car.</summary>
    [SceneAddon("*")]
    static void RaceScenery()
    {
        var session = Object.FindObjectOfType<GameSession>();
        var gui = Object.FindObjectOfType<GUIManager>();
        var controls = GameObject.Find("JSInGameMenu");
        if (session == null || gui == null || controls == null) return;
        Resources.Load<GameObject>("Scenery/CarParts/" + PlayerPrefsWrapper.GetString("car_body_model", "LandCruiser"));

        // Photo mode: the director on the HUD ("racingSystem"), the other UI root beside the controls (GUIManager's); its
        // button hides both, and the full-screen collider brings them back.
        (GameObject.Find("racingSystem") ?? controls).AddComponent<Director>();
        gui.directorButton.AddComponent<HideGuiButton>().collider = Make.SnapshotExit(controls, gui.directorButton);

        // Video recording ("Anchor - FPS").
        var record = gui.everyplaybutton.AddComponent<EveryplayManager>();
        record.Label = gui.everyplaybutton.GetComponentInChildren<UILabel>();
        record.Label.text = "REC";
        record.Image = Make.Add<UISlicedSprite>("Image", gui.everyplaybutton);
        record.Image.spriteName = "Recordicon";

        // The pad: the Moga relay beside the touch input, and the pad's camera key on the camera button.
        session.gameObject.AddComponent<Moga_Input>();
        session.gameObject.AddComponent<RelayMoga>();
        var bind = gui.CameraButton.AddComponent<BindMessageKey>();
        bind.actionKey = "Camera";
        bind.method = "OnClick";

        // The camera rig: launch zoom, drift swing, the near plane over the car, the boost's radial blur.
        session.cameraControl.gameObject.AddComponent<LaunchCam>();
        session.cameraControl.gameObject.AddComponent<DriftCam>().camCtrl = session.cameraControl;
        session.mainCamera.AddComponent<CameraChangeNearPlane>();
        session.mainCamera.AddComponent<CC_RadialBlur>().enabled = false;
        session.mainCamera.AddComponent<MotionBlur>();
        if (Object.FindObjectOfType<RacingSystem>() == null) Make.Obj("RacingSystem", null, typeof(RacingSystem));

        // The drone camera (its controls are the "HoverControls" prefab).
        var drone = Make.Obj("HoverCem", null, typeof(Rigidbody), typeof(LookAtForHover), typeof(HoverCem));
        drone.rigidbody.isKinematic = true;
        Make.Obj("pivot", drone);
        Make.Obj("Cube", drone, typeof(MeshRenderer));

        // The opponents' bodies are car bodies too, for the crash explosion.
        var ai = Object.FindObjectOfType<InstantiateAI>();
        if (ai != null && ai.Levels != null)
            foreach (var level in ai.Levels)
                foreach (var name in level.carNames)
                {
                    var car = Resources.Load<GameObject>("AICars/" + name);
                    if (car != null) car.layer = Layer("carbody");
                }
        TrackScenery(session);
    }

    /// <summary>The garages: the photo screen's opener, the shop's purchase events, and the clean-up of the race's assets.</summary>
    [SceneAddon("MainmenuGarage"), SceneAddon("MainMenuBurjAlArab"), SceneAddon("MainmenuAirplane"), SceneAddon("MainmenuSoccer")]
    static void GarageScenery()
    {
        GameObject gui = GameObject.Find("UI Root/GarageIcon");
        if (gui == null) return;
        Make.Opener("Photo", gui, "GaragePhoto");
        foreach (var next in Object.FindObjectsOfType<scrollerNextButton>())
        {
            if (next.type != scrollerNextButton.NextType.Right) continue;
            var events = next.transform.parent.gameObject.AddComponent<RecieveGUIEvents>();
            events.scrollNextCarButton = next.gameObject;
            events.garageCamera = GameObject.Find("Main Camera");
        }
        new GameObject("EmptySceneCleanup", typeof(EmptySceneCleanup));
    }

    /// <summary>The track's scenery: lasers and lights turned to the car, signs facing the camera, screens, flags, cranes,
    /// water, glass, weather, spikes, bulbs and the music-driven speakers.</summary>
    static void TrackScenery(GameSession session)
    {
        var root = Make.Obj("Scenery", null);
        Transform cones = GameObject.Find("coneSpawnPoint").transform;
        Make.Obj("Laser", root, typeof(LookAtTarget)).At3(new Vector3(-20f, 6f, 20f));
        Make.Obj("Spotlight", root, typeof(Light), typeof(LookAtRealTarget)).At3(new Vector3(20f, 10f, 20f)).GetComponent<LookAtRealTarget>().target = cones;
        Make.Obj("Statue", root, typeof(LookAtTheTargetVisible)).GetComponent<LookAtTheTargetVisible>().target = session.mainCamera.transform;
        Make.Obj("Sign", root, typeof(MeshRenderer), typeof(LookAtTelvabexCamera));
        Make.Obj("Billboard", root, typeof(MeshRenderer), typeof(billboard));
        Make.Obj("Shadow", root, typeof(MeshRenderer), typeof(OnlyShadowMesh), typeof(AlwaysLookDown));
        Make.Obj("Screen", root, typeof(MeshRenderer), typeof(AnimTextureUV));
        Make.Obj("Flash", root, typeof(Light), typeof(CameraFlashRandom));
        Make.Obj("Crane", root, typeof(Shake)).GetComponent<Shake>().shakeAmount = new Vector3(0.1f, 0.05f, 0.1f);

        var flag = Make.Obj("Flag", root, typeof(MeshRenderer), typeof(Animation));
        foreach (var clip in new[] { "idle", "wave2" }) flag.animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
        flag.AddComponent<ClothAnimation>();

        var water = Make.Obj("Water", root, typeof(MeshRenderer), typeof(MirrorReflection), typeof(AdjustClipOffset), typeof(SetRenderQueue));
        water.GetComponent<AdjustClipOffset>().heightClipRange = new[]
        {
            new AdjustClipOffset.HeightClipOffset { height = 0f, clipOffset = 0.07f },
            new AdjustClipOffset.HeightClipOffset { height = 20f, clipOffset = 2f },
        };
        water.renderer.sharedMaterials = new[] { new Material(Shader.Find("Water")), new Material(Shader.Find("Mobile/Diffuse")) };
        water.GetComponent<SetRenderQueue>().queues = new[] { 3000, 3001 };
        Make.Obj("Glass", root, typeof(MeshRenderer), typeof(CubemapSetter));

        var weather = Make.Obj("Weather", root, typeof(PCWeather)).GetComponent<PCWeather>();
        weather.go = Make.Obj("Rain", weather.gameObject);
        Make.Obj("Reflections", root, typeof(PCEnableReflections));
        Make.Obj("Lightmap", root, typeof(ChangeLightmap)).GetComponent<ChangeLightmap>().newLightmap = new string[0];
        Make.Obj("Shaders", root, typeof(PreloadShaders)).GetComponent<PreloadShaders>().shaders =
            new System.Collections.Generic.List<string> { "Mobile/Diffuse", "Mobile/Particles/Additive" };

        Make.Obj("Spikes", root, typeof(carTyrePuncher)).At3(new Vector3(0f, 0f, 30f));
        var bulb = Make.Obj("Bulb", root, typeof(BoxCollider)).At3(new Vector3(10f, 0.5f, 40f));
        bulb.collider.isTrigger = true;
        bulb.AddComponent<CollidableFXObject>().CollisionEffect = Resources.Load<GameObject>("Scenery/BulbEffect");

        var speaker = Make.Obj("Speaker", root, typeof(MeshRenderer), typeof(Animation));
        speaker.animation.AddClip(new AnimationClip { name = "Idle", length = 1f }, "Idle");
        speaker.AddComponent<VisMaterialPropertyModifier>().targetProperty = "color";
        var lerp = speaker.AddComponent<VisMaterialLerpModifier>();
        lerp.lerpFromMaterial = new Material(Shader.Find("Mobile/Diffuse"));
        lerp.lerpToMaterial = new Material(Shader.Find("Mobile/Diffuse")) { color = Color.red };
        speaker.AddComponent<VisAnimationStatePropertyModifier>();
    }

    /// <summary>A layer of the game's own (slots 8-31), named on first use.</summary>
    internal static int Layer(string name)
    {
        int layer = LayerMask.NameToLayer(name);
        if (layer >= 0) return layer;
        layer = Array.IndexOf(LayerMask.layerNames, "", 8);
        LayerMask.layerNames[layer] = name;
        return layer;
    }
}
