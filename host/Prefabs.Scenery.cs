// The prefabs of photo mode (the garage's photo screen, the spectator's director panel) and of the cars', cameras' and
// scenery's scripts: the parts put on the player's car prefabs, a crash's explosion and a bulb's effect.
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>The garage's photo screen: while it is open the garage's shop waits (DirectorGarage); its button hides the
    /// GUI and takes the picture.</summary>
    [Prefab("GaragePhoto")]
    static GameObject GaragePhoto()
    {
        var screen = Make.Obj("GaragePhoto", null, typeof(DirectorGarage));
        Make.Button("Back", screen, typeof(BackWhenClicked));
        var photo = Make.Button("Photo", screen, typeof(HideGuiButton1));
        photo.GetComponent<HideGuiButton1>().collider = Make.SnapshotExit(screen, photo);
        return screen;
    }

    /// <summary>The spectator's director panel (GUIManager.showWatcherGUI): who is watched, and the photo button.</summary>
    [Prefab("WatcherGui")]
    static GameObject WatcherGuiPanel()
    {
        var panel = Make.Obj("WatcherGui", null, typeof(WatcherGui));
        Make.Label("Watching", panel, "Spectating");
        var photo = Make.Button("Photo", panel, typeof(HideGuiButtonWatcher));
        photo.GetComponent<HideGuiButtonWatcher>().collider = Make.SnapshotExit(panel, photo);
        return panel;
    }

    /// <summary>The player's car's own parts, put on its prefab once (the prefab cache keeps them): brake lights on the
    /// body, the horn, the startup lights, the interior, the doors, the flag, the body texture, the follow-camera settings,
    /// the motion blur, the window the player taps open, the level of detail and the crash explosion ("carbody" layer).</summary>
    [Prefab("Scenery/CarParts/*")]
    static GameObject CarParts(string path)
    {
        var car = Resources.Load<GameObject>(path.Substring("Scenery/CarParts/".Length));
        if (car != null && car.GetComponent<BrakeLight>() == null)
        {
            car.layer = Scenes.Layer("carbody");
            var body = Make.Obj("Body", car, typeof(MeshRenderer), typeof(SetTextureFromPlayerPref));
            body.renderer.sharedMaterials = new[] { new Material(Shader.Find("Car/Body")) };
            var brake = car.AddComponent<BrakeLight>();
            brake.carBody = body;
            brake.brakeMaterials = new[] { new Material(Shader.Find("Car/BrakeOff")), new Material(Shader.Find("Car/BrakeOn")) };

            Make.Obj("Horn", car, typeof(AudioSource)).audio.clip = Resources.Load<AudioClip>("horn");
            car.AddComponent<Horn>();
            var lights = Make.Obj("Startupobjects", car);
            Make.Obj("Startuplights", lights, typeof(Animation));
            car.AddComponent<Lights>();

            var interior = car.AddComponent<CarInterior>();
            interior.Interior_hi = Make.Obj("Interior_hi", car);
            interior.Interior_lo = Make.Obj("Interior_lo", car);
            interior.coneDir = Make.Obj("ConeDirection", interior.Interior_hi, typeof(LookAtTheTarget)).GetComponent<LookAtTheTarget>();
            Make.Obj("Doors", car, typeof(Animator), typeof(CarAnimations));
            var flag = Make.Obj("Flag", car, typeof(Animation), typeof(FlagAnimation));
            flag.animation.clip = new AnimationClip { name = "wave", length = 1f };
            flag.animation.AddClip(flag.animation.clip, "wave");
            car.AddComponent<CamSmoothLookAtFromPosOverride>().PositionZ = -7f;
            car.AddComponent<CarMotionBlur>();
            var window = Make.Obj("Window", car, typeof(BoxCollider), typeof(FreeWillyWindow)).GetComponent<FreeWillyWindow>();
            window.glass = Make.Obj("Glass", window.gameObject, typeof(MeshRenderer)).transform;

            var lod = car.AddComponent<CarLOD>();
            lod.visual = car.GetComponent<CarVisuals>() ?? car.AddComponent<CarVisuals>();
            lod.projectors = new System.Collections.Generic.List<Projector> { Make.Obj("Projector_Shadow", car, typeof(Projector)).GetComponent<Projector>() };
            lod.projectorDisableDistance = 60f;
            car.AddComponent<CarExploder>().ranges = new[]
            {
                new CarExploder.CarExploderRange { speed = 10f, explosionEffect = Resources.Load<GameObject>("Scenery/Explosion"), force = 2f, destroyAfter = 2f },
                new CarExploder.CarExploderRange { speed = 30f, explosionEffect = Resources.Load<GameObject>("Scenery/Explosion"), force = 8f, destroyAfter = 3f },
            };
        }
        return new GameObject(path);
    }

    /// <summary>A crash's explosion: the exploder, its fading light, gone after its kill timer.</summary>
    [Prefab("Scenery/Explosion")]
    static GameObject Explosion()
    {
        var go = Make.Obj("Explosion", null, typeof(Exploder), typeof(KillTimer));
        go.GetComponent<KillTimer>().killDelay = 3f;
        var light = go.AddComponent<LightComponent>();
        light.lightning = Make.Obj("Lightning", null, typeof(Light)).GetComponent<Light>();
        light.lightning.intensity = 8f;
        return go;
    }

    /// <summary>The fire trail a burning wheel leaves (BackedSkinnedFlame): its caps, newest first.</summary>
    [Prefab("CarFlames")]
    static GameObject CarFlames()
    {
        var flames = Make.Obj("CarFlames", null, typeof(BackedSkinnedFlame));
        var caps = new Transform[8];
        for (int i = 0; i < caps.Length; i++) caps[i] = Make.Obj("Cap" + i, flames, typeof(MeshRenderer)).transform;
        flames.GetComponent<BackedSkinnedFlame>().children = caps;
        return flames;
    }

    /// <summary>The drone camera's controls: the move stick on the left, the turn stick on the right.</summary>
    [Prefab("HoverControls")]
    static GameObject HoverControls()
    {
        var controls = Make.Obj("HoverControls", null);
        var camera = Make.Obj("Camera", controls, typeof(Camera), typeof(UICamera));
        foreach (var side in new[] { "Anchor - Left", "Anchor - Right" })
        {
            var stick = Make.Obj("Joystick", Make.Obj("Panel", Make.Obj(side, camera)), typeof(BoxCollider), typeof(UIJoystick));
            stick.GetComponent<UIJoystick>().thumb = Make.Obj("Thumb", stick, typeof(UISprite)).transform;
        }
        return controls;
    }

    [Prefab("Scenery/BulbEffect")]
    static GameObject BulbEffect() { return Make.Obj("BulbEffect", null, typeof(ParticleSystem)); }
}
