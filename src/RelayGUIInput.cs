using UnityEngine;

/// <summary>
/// On the session object ("MAIN"): turns the player's input into the local car's inputs, by the
/// control type chosen on the controls screen (Keyboard, Joypad, Steering wheel or Accelerometer),
/// and relays the race buttons (NOS, smoke, effect, lights, flag) to the session. Keys: arrows or
/// WASD drive, Space is the handbrake, N NOS, M smoke, E effect, L lights, F flag.
/// </summary>
public class RelayGUIInput : MonoBehaviour
{
    public static RelayGUIInput instance;

    public GameObject droneButton;
    public GameObject add10NosEffect;
    public float add10NosEffectTime = 2f;

    internal bool enableControls;
    internal bool onDunes;
    internal bool onRace;

    string controlType;
    bool autoAccelerate;
    bool flipControl;
    bool vibration;
    bool stability;
    float sensitivity = 0.5f;
    float stableSensitivity = 1f;

    bool accelerate;
    bool directorMode;
    bool rumbling;
    GameSession session;

    public static string GetControllerType()
    {
        return PlayerPrefsWrapper.GetString("ControlType", "Steering");
    }

    void Awake()
    {
        instance = this;
        UpdateControlSettings();
    }

    void Start()
    {
        session = GameSession.instance;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Rereads the control settings the controls screen saves. A connected Moga pad counts as a
    /// joypad whatever the saved type.
    /// </summary>
    public void UpdateControlSettings()
    {
        controlType = GetControllerType();
        if (RelayMoga.instance != null && RelayMoga.instance.mogaFound)
        {
            controlType = "Joypad";
        }
        autoAccelerate = PlayerPrefsWrapper.GetString("AutoAccelerate", "false") == "true";
        flipControl = PlayerPrefsWrapper.GetString("ControlFlip", "false") == "true";
        vibration = PlayerPrefsWrapper.GetString("Vibration", "true") == "true";
        stableSensitivity = PlayerPrefsWrapper.GetFloat("StableSensitivity", 1f);
        EnableStability(PlayerPrefsWrapper.GetString("CarStability", "false") == "true");

        string key = controlType == "Accelerometer" ? "AccelerometerSensitivity"
            : controlType == "Joypad" ? "JoypadSensitivity" : "SteeringSensitivity";
        sensitivity = PlayerPrefsWrapper.GetFloat(key, 0.5f);
    }

    /// <summary>
    /// Forgets any held button or finger, e.g. when a new round starts.
    /// </summary>
    public void callStart()
    {
        accelerate = false;
        rumbling = false;
        if (session != null && session.carControl != null)
        {
            session.carControl.ResetInputs();
        }
    }

    public void doAccelerate(bool flag)
    {
        accelerate = flag;
    }

    public void EnableStability(bool c)
    {
        stability = c;
        CarSettings settings = session != null ? session.carSettings : null;
        if (settings != null)
        {
            settings.stabilityControl = c;
            settings.stabilityStrength = stableSensitivity;
        }
    }

    public void NosOn()
    {
        if (session != null) session.NosButtonClicked();
    }

    public void SmokeOn()
    {
        if (session != null) session.SmokeButtonClicked();
    }

    public void EffectOn()
    {
        if (session != null) session.EffectButtonClicked();
    }

    public void ToggleLights()
    {
        if (session != null && session.carControl != null)
        {
            session.carControl.lightsOn = !session.carControl.lightsOn;
        }
    }

    public void ToggleFlag()
    {
        if (session != null && session.carControl != null)
        {
            session.carControl.flagOut = !session.carControl.flagOut;
        }
    }

    /// <summary>
    /// The director's free camera: while it is on, the car gets no input.
    /// </summary>
    public void ToggleDirectorMode()
    {
        directorMode = !directorMode;
        if (directorMode && session != null && session.carControl != null)
        {
            session.carControl.ResetInputs();
        }
        if (GUIManager.instance != null)
        {
            GUIManager.instance.showDirector(!directorMode);
        }
    }

    public void FFB_StartRumble()
    {
        if (vibration && !rumbling)
        {
            Handheld.Vibrate();
        }
        rumbling = true;
    }

    public void FFB_StopRumble()
    {
        rumbling = false;
    }

    /// <summary>
    /// A supply crate gave 10 NOS: they are added to the button and a short popup shows it.
    /// </summary>
    public void ShowAdd10NosEffect()
    {
        if (session != null)
        {
            session.AddNos(10);
        }
        if (add10NosEffect != null)
        {
            add10NosEffect.SetActive(true);
            CancelInvoke("hideAdd10NosEffect");
            Invoke("hideAdd10NosEffect", add10NosEffectTime);
        }
    }

    void hideAdd10NosEffect()
    {
        if (add10NosEffect != null)
        {
            add10NosEffect.SetActive(false);
        }
    }

    void Update()
    {
        if (session == null)
        {
            session = GameSession.instance;
        }
        if (session == null || session.IsReplay)
        {
            return;
        }

        if (session.launchButton != null)
        {
            session.checkForLaunchControl();
        }
        if (Input.GetKeyDown(KeyCode.Escape) && !(Director.instance != null && Director.instance.SnapShotMode))
        {
            GUIManager.instance.SendMessage("OnEscape");
        }

        CarControl car = session.carControl;
        if (car == null || !enableControls || directorMode || session.gamePaused)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.N)) NosOn();
        if (Input.GetKeyDown(KeyCode.M)) SmokeOn();
        if (Input.GetKeyDown(KeyCode.E)) EffectOn();
        if (Input.GetKeyDown(KeyCode.L)) ToggleLights();
        if (Input.GetKeyDown(KeyCode.F)) ToggleFlag();
        car.honkHorn = Input.GetKey(KeyCode.H);

        float steer = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        if (controlType == "Steering")
        {
            WheelCtrl wheel = WheelCtrl.instance();
            if (wheel != null && steer == 0)
            {
                steer = wheel.steer;
            }
        }
        else if (controlType == "Accelerometer" && steer == 0)
        {
            steer = Mathf.Clamp(Input.acceleration.x * (1f + sensitivity * 2f), -1f, 1f);
        }
        else if (controlType == "Joypad")
        {
            // Sensitivity shapes the stick: 0.5 keeps it linear, lower is softer near the centre.
            steer = Mathf.Sign(steer) * Mathf.Pow(Mathf.Abs(steer), Mathf.Lerp(2f, 0.5f, sensitivity));
        }
        if (flipControl)
        {
            steer = -steer;
        }

        car.steerInput = Mathf.Clamp(steer, -1f, 1f);
        car.motorInput = (accelerate || autoAccelerate || vertical > 0) ? 1f : 0f;
        car.brakeInput = vertical < 0 ? -vertical : 0f;
        car.handbrakeInput = Input.GetKey(KeyCode.Space) ? 1f : 0f;
        if (car.brakeInput > 0 && !accelerate)
        {
            car.motorInput = 0f;
        }
    }
}
