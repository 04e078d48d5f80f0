/*
 * Runs the pre-race sequence. Init disables most interior-camera components. StartFlyBy tweens the
 * camera to the player's car. StopFlyBy, or the tween's completion, leads to camera setup and a
 * 3-2-1-Go countdown that starts the game. The steps are coroutines chained by calling
 * StopAllCoroutines and then StartCoroutine, so each entry point cancels whatever step was
 * running. Each countdown step hides the other sprites before showing its own, and the Go sprite
 * used depends on whether a FootballGameController exists. Hide321Go sets gameStarted and seeds
 * the session timer, which opens the countdown loop in InitializeTimeTrialMode.Update. The public
 * string fields are not read anywhere in this code.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayMakerProxy : MonoBehaviour
{
    public GameObject tutorialObject;
    public string _0______________________________________________;
    public string GLOBALS_________________________________________;

    [HideInInspector]
    public GameObject AnimationObject;

    public Transform camStartPosition;

    public GameObject CameraButton;

    public GameObject sprite3;
    public GameObject sprite2;
    public GameObject sprite1;
    public GameObject spriteGo;
    public GameObject spriteGoFootball;

    public static PlayMakerProxy Instance = null;

    private GameSession session;
    public string _1______________________________________________;
    public string _Initialize;
    GameObject promodeButton;
    public string _2______________________________________________;
    public string _MoveToCar;
    public GameObject pauseButton;
    public GameObject MAIN;
    public string _4______________________________________________;
    public string _EnableCamera;
    public string _3______________________________________________;
    public string _HidePathSprite;
    public string _5______________________________________________;
    public string _Show3;
    public string _6______________________________________________;
    public string _Show2;
    public string _7______________________________________________;
    public string _Show1;
    public string _8______________________________________________;
    public string _ShowGo;
    public string _9______________________________________________;
    public string _Hide321Go;

    /// <summary>
    /// Duration in seconds of the fly-by tween from the camera's position to the car.
    /// </summary>
    public float tTime = 6;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

        session = GameSession.instance;
    }

    /// <summary>
    /// Cancels any running step of the sequence before starting it again. It also hides the
    /// change-target button, which ShowGo shows again in hangout sessions.
    /// </summary>
    internal void Init()
    {


        Debug.Log("Start");
        StopAllCoroutines();
        StartCoroutine(Initialize());

        GUIManager.instance.ChangeTargetButton.gameObject.SetActive(false);

    }

    /// <summary>
    /// The tutorial object, when assigned, is shown for the fly-by. Its visibility is what lets the
    /// Return key in Update skip ahead.
    /// </summary>
    public void StartFlyBy()
    {
        if(tutorialObject)
            tutorialObject.SetActive(true);

        Debug.Log("StartFlyBy");
        StopAllCoroutines();
        StartCoroutine(MoveToCar());
    }

    void SessionStart()
    {
        session.SessionStart();
    }

    /// <summary>
    /// iTween.Stop with no arguments halts every tween, so MoveToCar's oncomplete message never
    /// fires. HidePathSprite then continues the sequence instead.
    /// </summary>
    public void StopFlyBy()
    {
        if(tutorialObject)
            tutorialObject.SetActive(false);

        Debug.Log("StopFlyBy");

        iTween.Stop();
        StopAllCoroutines();
        StartCoroutine(HidePathSprite());
    }

    IEnumerator Initialize()
    {
        Debug.Log("Initialize");

        if(session == null)
        {
            session = GameSession.instance;
        }


        // Every MonoBehaviour found on the interior camera is disabled, except those whose exact
        // type is one of the four camera types skipped below.
        MonoBehaviour[] allMono = utiles.getAllComponents<MonoBehaviour>(session.interiorCam);
        foreach(MonoBehaviour mb in allMono)
        {
            if(mb.GetType() == typeof(Animator) || mb.GetType() == typeof(DriftCam) ||
			    mb.GetType() == typeof(BoostCamera) || mb.GetType() == typeof(LaunchCam))
                continue;

            if(mb.GetType() != typeof(AudioListener) || mb.GetType() != typeof(Transform))
                mb.enabled = false;
        }

        if(camStartPosition)
            session.interiorCam.transform.localPosition = camStartPosition.position;

        // Found by name and hidden. In pro mode EnableCamera activates this same reference again,
        // so it depends on Initialize having found the button.
        promodeButton = GameObject.Find("ProMode Button");

        if(promodeButton != null)
        {
            promodeButton.SetActive(false);
        }

        yield break;

    }

    /// <summary>
    /// Hides the camera and pause buttons and aims the session's look-at at the car. It then tweens
    /// the interior camera in world space to the car's position over tTime seconds. The coroutine
    /// ends at once, and the tween keeps running on its own, so StopAllCoroutines does not stop it.
    /// </summary>
    IEnumerator MoveToCar()
    {
        Debug.Log("MoveToCar");

        CameraButton.SetActive(false);
        pauseButton.SetActive(false);
        session.smLookAt.target = session.PlayerCar.transform;

        GameObject o = session.interiorCam.gameObject;

        Hashtable args = new Hashtable();
        args.Add("position", session.PlayerCar.transform.position);
        args.Add("time", tTime);
        args.Add("delay", 0.0F);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("looptype", iTween.LoopType.none);
        args.Add("oncompletetarget", gameObject);
        // Without a tutorial, the tween's completion starts the session directly. With one, it
        // only sets up the camera, and starting the session is left to the Return key handled in
        // Update.
        if(tutorialObject == null)
        {
            args.Add("oncomplete", "SessionStart");
        }
        else
        {
            args.Add("oncomplete", "EnableCamera");
        }
        args.Add("islocal", false);
        args.Add("axis", string.Empty);

        iTween.MoveTo(o, args);

        yield break;
    }

    /// <summary>
    /// Disables the LookAtTheTarget child named MainCamera and zeroes its local rotation. It then
    /// points CameraControl at the car, enables it and switches to the default camera. All of this
    /// happens without waiting.
    /// </summary>
    IEnumerator EnableCamera()
    {
        Debug.Log("EnableCamera");

        var lookAtTarget = utiles.findChildByName<LookAtTheTarget>(session.interiorCam.transform, "MainCamera", false);
        if(lookAtTarget)
        {
            lookAtTarget.enabled = false;
            lookAtTarget.transform.localRotation = Quaternion.identity;

        }
        
        var camControl = session.cameraControl;
        
        camControl.Target = session.PlayerCar.transform;
        camControl.UpdateTarget();
        utiles.SetCompnentEnable<CameraControl>(session.interiorCam, true);
        session.interiorCam.SendMessage("SwitchToDefaultCam", SendMessageOptions.DontRequireReceiver);

        object isPro;
        // The room is only read when connected. Equals(true) needs a boxed bool true, so any other
        // stored value, such as a string, leaves pro mode off.
        if(PhotonNetwork.connected && PhotonNetwork.room.customProperties
           .TryGetValue("proMode", out isPro) && isPro.Equals(true))
        {
            // This local variable hides the CameraButton field and looks up a button by name
            // instead.
            GameObject CameraButton = GameObject.Find("Camera Button");
            CameraButton.SetActive(false);
            session.interiorCam.SendMessage("SwitchToDashCam", SendMessageOptions.DontRequireReceiver);
            session.isProMode = true;
            RelayMoga.instance.isPro = true;
            CarInterior interior = session.PlayerCar.GetComponent<CarInterior>();
            interior.ShowInterior(true);
            promodeButton.SetActive(true);
        }
        yield break;
    }

    /// <summary>
    /// Ends the intro animation, hides the skip button and shows the camera button.
    /// </summary>
    IEnumerator HidePathSprite()
    {
        Debug.Log("HidePathSprite");

        if(AnimationObject)
            AnimationObject.SendMessage("EndAnimation", SendMessageOptions.DontRequireReceiver);

        session.skipIntroButton.gameObject.SetActive(false);
        CameraButton.SetActive(true);
        // StopAllCoroutines comes before the two starts, so it cancels the earlier chain but not
        // EnableCamera or Show3. EnableCamera has no waits and finishes within this call.
        StopAllCoroutines();
        StartCoroutine(EnableCamera());
        yield return StartCoroutine(Show3());

    }

    /// <summary>
    /// Before the count, it shows the drone button in single-player if a HoverCem object exists. In
    /// free-roam logic it takes tyreBurstable from the NoTyreBurst scene parameter and shows the
    /// car health UI, except in replays.
    /// </summary>
    IEnumerator Show3()
    {

        GUIManager gm=GUIManager.instance;
        if(!session.isMulti)
        {
            RelayGUIInput rlInput=RelayGUIInput.instance;
            if(rlInput.droneButton != null)
            {
                if(GameObject.Find("HoverCem") != null)
                    rlInput.droneButton.SetActive(true);
            }
        }

        if(session.gameLogicType == "free")
        {
            CarVisuals.tyreBurstable = !SceneParameters.ParamExist("NoTyreBurst");

            if(CarVisuals.tyreBurstable)
            {
                GameObject tmp = Array.Find<GameObject>(gm.restoreObjects, x => x.name == "CarHealthMobile");
                if(tmp != null)
                    tmp.SetActive(!session.IsReplay);
            }
        }

        // In online football, it polls every second until every player reports levelIsLoaded.
        // waitingTime passes 10 after the eleventh wait, so the countdown goes ahead after about
        // 11 seconds even if some players are not ready.
        if(FootballGameController.Instance != null && PhotonNetwork.connected)
        {
            bool allReady = false;
            float waitingTime = 0f;
            while(!allReady)
            {
                allReady = true;
                for(var i = 0; i < PhotonNetwork.playerList.Length; i++)
                {
                    var p = PhotonNetwork.playerList[i];
                    // A player without the key is treated as not ready. Writing the default gives
                    // the cast below a value to read.
                    if(!p.customProperties.ContainsKey("levelIsLoaded"))
                        p.customProperties["levelIsLoaded"] = false;
                    // The cast throws if a player's stored value is not a bool.
                    bool playerIsReady = (bool)p.customProperties["levelIsLoaded"];
                    if (!playerIsReady)
                    {
                        allReady = false;
                        break;
                    }
                }
                if(!allReady)
                {
                    GuiManager.ShowWaitingOtherPlayers();
                    yield return new WaitForSeconds(1);
                    waitingTime++;
                    if(waitingTime > 10) break;
                }
                else
                {
                  
                    break; 
                }
            }
        }

        Debug.Log("Show3");

        sprite2.SetActive(false);
        sprite1.SetActive(false);
        spriteGo.SetActive(false);
        spriteGoFootball.SetActive(false);


        sprite3.SetActive(true);
        yield return new WaitForSeconds(1);

        // Each count step lasts one second and then hands over to the next: 3, 2, 1, Go.
        StopAllCoroutines();
        yield return StartCoroutine(Show2());
    }

    IEnumerator Show2()
    {
        Debug.Log("Show2");

        sprite1.SetActive(false);
        spriteGo.SetActive(false);
        spriteGoFootball.SetActive(false);
        sprite3.SetActive(false);
        sprite2.SetActive(true);
        yield return new WaitForSeconds(1);

        StopAllCoroutines();
        yield return StartCoroutine(Show1());
    }

    IEnumerator Show1()
    {
        Debug.Log("Show1");

        spriteGo.SetActive(false);
        spriteGoFootball.SetActive(false);
        sprite3.SetActive(false);
        sprite2.SetActive(false);
        sprite1.SetActive(true);
        yield return new WaitForSeconds(1);
        StopAllCoroutines();
        yield return StartCoroutine(ShowGo());
    }

    /// <summary>
    /// Plays the first AudioSource on the Go sprite whose clip name matches exactly. If none
    /// matches, nothing plays.
    /// </summary>
    void playAudio(string clipname)
    {
        AudioSource[] audios=spriteGo.GetComponents<AudioSource>();
        foreach(AudioSource s in audios)
        {
            if(s.clip.name==clipname)
            {
                s.Play();
                break;    
            }
        }
        
    }
    
    
    IEnumerator ShowGo()
    {
        Debug.Log("ShowGo");

        sprite3.SetActive(false);
        sprite2.SetActive(false);
        sprite1.SetActive(false);

        if(FootballGameController.Instance != null)
        {
            spriteGo.SetActive(false);
            spriteGoFootball.SetActive(true);
        }
        else
        {
            spriteGoFootball.SetActive(false);
            spriteGo.SetActive(true);
        }
        // The session's startGame runs as Go appears, one second before Hide321Go sets
        // gameStarted.
        session.startGame();
        
        yield return new WaitForSeconds(1f);

        StopAllCoroutines();

        if(session.isHangout)
        {
            GUIManager.instance.ChangeTargetButton.gameObject.SetActive(true);
        }
        yield return StartCoroutine(Hide321Go());
    }

    IEnumerator Hide321Go()
    {
        Debug.Log("Hide321Go");

        sprite3.SetActive(false);
        sprite2.SetActive(false);
        sprite1.SetActive(false);
        spriteGo.SetActive(false);
        spriteGoFootball.SetActive(false);
        StopAllCoroutines();
        pauseButton.SetActive(true);
        // In football, the look-at camera follows the local player's ball, and team ranks are
        // refreshed.
        if(FootballGameController.Instance != null)
        {
            if(NetworkBall.MyBall != null)
            {
                CamSmoothLookAtFromPos camLookAt = FindObjectOfType<CamSmoothLookAtFromPos>();
                camLookAt.SetTarget(NetworkBall.MyBall.transform);
                session.interiorCam.SendMessage("SwitchToPathLook2", SendMessageOptions.DontRequireReceiver);
                session.updateTeamRank();
            }
            else
            {
                Debug.LogError(" NetworkBall.MyBall is null ???");
            }
        }
        // Setting gameStarted is what lets InitializeTimeTrialMode.Update start counting down.
        session.gameStarted = true;

        // lastTime is reset here so the first tick comes a full second after Go. Time mode uses
        // Time.time, which matches the comparison in InitializeTimeTrialMode.Update. Multiplayer
        // uses real time since startup instead.
        if(session.gameLogicType == "multiplayer")
        {
            session.lastTime = Time.realtimeSinceStartup;
            session.SetTime(session.gameTime);
        }
        else if(session.gameLogicType == "time")
        {
            session.lastTime = Time.time;
            session.SetTime(session.gameTime);
        }

        yield break;
    }

    /// <summary>
    /// ShowCounter3 through HideCounters set the same sprite states as the coroutine steps, but
    /// without the delays and without starting the game.
    /// </summary>
    public void ShowCounter3()
    {
        sprite2.SetActive(false);
        sprite1.SetActive(false);
        spriteGo.SetActive(false);
        spriteGoFootball.SetActive(false);
        sprite3.SetActive(true);

    }
    public void ShowCounter2()
    {
        sprite1.SetActive(false);
        spriteGo.SetActive(false);
        spriteGoFootball.SetActive(false);
        sprite3.SetActive(false);
        sprite2.SetActive(true);

    }
    public void ShowCounter1()
    {
        spriteGo.SetActive(false);
        spriteGoFootball.SetActive(false);
        sprite3.SetActive(false);
        sprite2.SetActive(false);
        sprite1.SetActive(true);

    }
    public void ShowCounterGo()
    {
        sprite3.SetActive(false);
        sprite2.SetActive(false);
        sprite1.SetActive(false);
        if(FootballGameController.Instance != null)
        {
            spriteGo.SetActive(false);
            spriteGoFootball.SetActive(true);
        }
        else
        {
            spriteGoFootball.SetActive(false);
            spriteGo.SetActive(true);
        }

    }
    public void HideCounters()
    {
        sprite3.SetActive(false);
        sprite2.SetActive(false);
        sprite1.SetActive(false);
        spriteGo.SetActive(false);
        spriteGoFootball.SetActive(false);

    }

    void Update()
    {

        // Return skips the fly-by only while the tutorial object is visible. The NGUI selection is
        // cleared first. It starts the session as the skip button does (recorded, GUI shown).
        if(tutorialObject != null && tutorialObject.activeInHierarchy && Input.GetKeyDown(KeyCode.Return))
        {
            UICamera.selectedObject = null;

            SessionStart();
        }
    }
}
