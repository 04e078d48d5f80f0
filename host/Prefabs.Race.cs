// The race's prefabs: the cars (the bare model the session creates for the player, "AICars/<model>" for the opponents),
// the cones of each difficulty, the track list's entries, the helmets, the NOS kit, the portal gates, the supply crate and the ball.
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>A car: body, the collider the triggers know it by ("CarColider"), four wheels on the ground, the NOS tank,
    /// the falcon's seat, the driver; the player's also the turbo, the wall sensors on its sides and the tiger mascot with its two
    /// windows; an opponent its AI and the cone it follows.</summary>
    [Prefab("LandCruiser"), Prefab("Lowrider"), Prefab("NissanPatrol"), Prefab("BlackPanther"), Prefab("Godzilla"), Prefab("GoldSterling"), Prefab("Furai"), Prefab("AICars/*")]
    static GameObject Car(string path)
    {
        bool ai = path.StartsWith("AICars/");
        var car = Make.Obj(ai ? path.Substring(7) : path, null, typeof(Rigidbody), typeof(PhotonView), typeof(NetworkRigidbody),
            typeof(CarControl), typeof(CarPhysicsController), typeof(AttachSpeedo), typeof(AudioSource), typeof(CarSound));
        car.rigidbody.mass = 1500f;
        car.rigidbody.drag = 0.05f;
        if (ai) { car.AddComponent<AI4EdyVehiclePhysics>(); car.AddComponent<FollowCone>(); }
        else
        {
            foreach (var t in new[] { typeof(PortalSupport), typeof(Supplysupport), typeof(EagleCall), typeof(CarSpeedFines), typeof(WallTapper) }) car.AddComponent(t);
            car.AddComponent<OutOfRoadChecking>().forwardOnOutTo = new GameObject[0];
            Make.Obj("Audio", car, typeof(AudioSource));
            var turbo = car.AddComponent<Turbo>();
            turbo.Turboeffect = Make.Obj("TurboEffect", car).transform;
            turbo.Turboeffect.gameObject.SetActive(false);
            foreach (float side in new[] { -1f, 1f })
            {
                var sensor = Make.Obj(side < 0 ? "WallSensorLeft" : "WallSensorRight", car, typeof(BoxCollider), typeof(MeshRenderer), typeof(ChangeColorOnHit));
                sensor.collider.isTrigger = true;
                sensor.transform.localPosition = new Vector3(side * 1.3f, 0.75f, 0f);
            }
        }
        var body = Make.Obj("CarColider", car, typeof(BoxCollider));
        body.GetComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4.5f);
        body.GetComponent<BoxCollider>().center = new Vector3(0f, 0.75f, 0f);
        string[] wheels = { "WheelFL", "WheelFR", "WheelRL", "WheelRR" };
        for (int i = 0; i < 4; i++)
        {
            var wheel = Make.Obj(wheels[i], car, typeof(WheelCollider), typeof(CarWheel));
            wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.5f, i < 2 ? 1.4f : -1.4f);
        }
        Make.Obj("CenterOfMass", car).transform.localPosition = new Vector3(0f, 0.4f, 0f);
        Make.Obj("nostank", car);
        Make.Obj("Falconsit", car).transform.localPosition = new Vector3(0f, 1.6f, 0.8f);
        // The driver, two levels under the car: its lean and flag clips, body, helmet mount and flag.
        var racer = Make.Obj("Racer", Make.Obj("Seat", car), typeof(Animation));
        foreach (var clip in new[] { "idle", "left", "right", "idleFlag", "leftFlag", "rightFlag", "gearShift", "cheeringUp" })
            racer.animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
        var driver = racer.AddComponent<PrepareRacer>();
        driver.bodies = new System.Collections.Generic.List<SkinnedMeshRenderer> { Make.Add<SkinnedMeshRenderer>("Body", racer) };
        driver.helmet = Make.Obj("HelmetMount", racer).transform;
        driver.flag = Make.Obj("Flag", racer).transform;
        Make.Add<SkinnedMeshRenderer>("pole", driver.flag.gameObject);
        var speedo = Make.Obj("Speedo", car, typeof(speedMeterGUI));
        speedo.GetComponent<speedMeterGUI>().speedLabel = Make.Label("Speed", speedo);
        if (!ai)
        {
            var tiger = Make.Obj("Tiger", car, typeof(Animation), typeof(AudioSource), typeof(Tiger));
            foreach (var clip in new[] { "sit_idle1_Right", "sit_idle3_Right", "RightToLeft", "sit_idle1_Left", "sit_idle3_Left", "LeftToRight",
                "sit_windowOut_SitToIdle_Right", "Car_sit_windowOut_Hand_Right", "sit_windowOut_IdleToSit_Right",
                "sit_windowOut_SitToIdle_Left", "Car_sit_windowOut_Hand_Left", "sit_windowOut_IdleToSit_Left" })
                tiger.animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
            Make.Obj("Head", tiger, typeof(BoxCollider), typeof(TigerHead)).collider.isTrigger = true;
            foreach (var side in new[] { MidnightWindow.MidnightWindowSide.Left, MidnightWindow.MidnightWindowSide.Right })
            {
                var window = Make.Obj("Window" + side, tiger, typeof(BoxCollider), typeof(MidnightWindow));
                window.collider.isTrigger = true;
                window.GetComponent<MidnightWindow>().side = side;
            }
        }
        return car;
    }

    /// <summary>A cone to pick up: a trigger worth its seconds of time.</summary>
    [Prefab("ConeEasy"), Prefab("ConeMedium"), Prefab("ConeHard"), Prefab("ConeMulti")]
    static GameObject Cone(string path)
    {
        var cone = Make.Obj(path, null, typeof(BoxCollider), typeof(pickableObject));
        cone.GetComponent<BoxCollider>().isTrigger = true;
        cone.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
        cone.GetComponent<pickableObject>().value = path == "ConeHard" ? 1f : path == "ConeMedium" ? 2f : 3f;
        return cone;
    }

    /// <summary>An entry of the track list (LoadTracks): its name label, chosen by click or radio activation.</summary>
    [Prefab("ConeAttack"), Prefab("DriftRacer")]
    static GameObject TrackEntry(string path)
    {
        var entry = Make.Button(path, null, typeof(UIPanel), typeof(UIRadioButton), typeof(LevelInformation));
        return entry;
    }

    /// <summary>The helmets of the helmet shop, put on the driver's head.</summary>
    [Prefab("pilotshelmet"), Prefab("icehockeyhelmet"), Prefab("guyfawkeshelmet"), Prefab("icehockeyhelmet2"), Prefab("jokerhelmet"),
        Prefab("punkhelmet"), Prefab("pbfhelmet"), Prefab("ghutrahelmet"), Prefab("pumpkinhelmet"), Prefab("mummyhelmet")]
    static GameObject Helmet(string path) { return Make.Obj(path, null, typeof(MeshRenderer)); }

    [Prefab("NOS_kit")]
    static GameObject NosKit() { return Make.Obj("NOS_kit", null); }

    /// <summary>The entry gate: a trigger, its preview mesh and camera.</summary>
    [Prefab("PortalEnter")]
    static GameObject PortalEnter()
    {
        var gate = Make.Obj("PortalEnter", null, typeof(BoxCollider), typeof(global::PortalEnter));
        gate.GetComponent<BoxCollider>().isTrigger = true;
        gate.GetComponent<BoxCollider>().size = new Vector3(6f, 6f, 2f);
        Make.Obj("HDrealtime", gate, typeof(MeshRenderer));
        Make.Obj("Camera", gate, typeof(Camera));
        return gate;
    }

    /// <summary>The exit gate: its camera and the point where the car comes out.</summary>
    [Prefab("PortalExit")]
    static GameObject PortalExit()
    {
        var gate = Make.Obj("PortalExit", null, typeof(global::PortalExit));
        var exit = gate.GetComponent<global::PortalExit>();
        exit.cam = Make.Obj("Camera", gate, typeof(Camera)).GetComponent<Camera>();
        exit.spawnPoint = Make.Obj("spawnPoint", gate).transform;
        return gate;
    }

    /// <summary>A supply crate: its box gives the car that hits it 10 NOS (item 0).</summary>
    [Prefab("SupplyCrate")]
    static GameObject SupplyCrate()
    {
        return Make.Obj("SupplyCrate", null, typeof(Rigidbody), typeof(BoxCollider), typeof(PhotonView), typeof(Animation), typeof(SupplySupportItem));
    }

    [Prefab("SoccerBall")]
    static GameObject SoccerBall()
    {
        return Make.Obj("SoccerBall", null, typeof(Rigidbody), typeof(BoxCollider), typeof(PhotonView), typeof(NetworkBall)).At3(new Vector3(0f, 0f, 20f));
    }
}
