/*
 * Drives an on-screen recording button for the Everyplay library. Start shows it only in the modes
 * the static flags enable and only where recording is supported, then subscribes to the recording
 * events that OnDestroy unsubscribes. OnClick toggles between StartRecord and StopRecord; starting
 * takes the face-cam path when both face-cam video and audio are supported, asking for microphone
 * permission first if needed. The callbacks set icon and label, Update counts recorded seconds up
 * to a limit, and a stopped recording longer than MinSeconds is reported to GameData.
 */
using System.Collections.Generic;
using UnityEngine;

public class EveryplayManager : MonoBehaviour
{
    public static bool EnableEveryplay = true;
    public static bool EnableInSolo = true;
    public static bool EnableInMultiplayer = true;
    
    public static List<Device> ExcludedDevices;

    public UISlicedSprite Image;

    public UILabel Label;

    /// <summary>
    /// Set in Awake to the most recently awoken manager.
    /// </summary>
    internal static EveryplayManager Instance;

    private bool isRecording = false,isPaused = false;
    private bool isRecordingFinished = false;

    private float totalSeconds = 0;
    /// <summary>
    /// A recording must pass 5 counted seconds to be reported, and it stops on its own at 180.
    /// Interval is the real-time gap between counts.
    /// </summary>
    private float MinSeconds = 5;
    private float MaxSeconds = 180;
    private float lastCurrentTime = 0;
    private float Interval = 1;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Hidden first, then shown only if the flag for the current mode allows it; the support
        // check below can still hide it again.
        gameObject.SetActive(false);
        if(NetworkLobby.IsMultiplayer() && EnableInMultiplayer)
        {
            gameObject.SetActive(true);
        }
        else if(!NetworkLobby.IsMultiplayer() && EnableInSolo)
        {
            gameObject.SetActive(true);
        }

        if (!EnableEveryplay || !Everyplay.IsRecordingSupported())
        {
            gameObject.SetActive(false);
            // Returning here skips the event subscriptions, so this instance's callbacks are not
            // attached.
            return;
        }

        // Subscribe to the recording started & stopped events
        Everyplay.RecordingStarted += RecordingStarted;
        Everyplay.RecordingStopped += RecordingStopped;
        Everyplay.FaceCamRecordingPermission += CheckFaceCamRecordingPermission;

        Label.color = Color.red;
        Label.text = "REC";
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added has no effect on a C# event, so this also covers
        // the early return in Start.
        if (!EnableEveryplay)
        {
            return;
        }
        // Unsubscribe from the recording started & stopped events
        Everyplay.RecordingStarted -= RecordingStarted;
        Everyplay.RecordingStopped -= RecordingStopped;
        Everyplay.FaceCamRecordingPermission -= CheckFaceCamRecordingPermission;
    }

    void RecordingStarted()
    {
        isRecording = true;
        isPaused = false;
        isRecordingFinished = false;
        Debug.Log("RecordingStarted");
        Label.color = Color.white;
        totalSeconds = 0;

        Image.spriteName = "Recordingicon";
    }

    void RecordingStopped()
    {
        isRecording = false;
        isRecordingFinished = true;
        Debug.Log("RecordingStopped");
        Image.spriteName = "Recordicon";
        Label.color = Color.red;
        Label.text = "REC";

        // The sharing dialog opens after every stop, whatever the recording's length.
        Everyplay.ShowSharingModal();

        if(totalSeconds > MinSeconds)
        {
            GameData.VideoRecorded();
        }
    }

    public void OnClick()
    {
        Debug.Log("Clicked");
        if (isRecording)
        {
            StopRecord();
        }
        else
        {
            StartRecord();
        }
    }

    public void StartRecord()
    {
        if (!EnableEveryplay || !Everyplay.IsSupported() || !Everyplay.IsRecordingSupported())
        {
            Debug.Log("Every play flag disabled");
            return;
        }
        Debug.Log("Calling start recording from everyplay : Everyplay.StartRecording()");
        if (Everyplay.FaceCamIsVideoRecordingSupported() && Everyplay.FaceCamIsAudioRecordingSupported())
        {
            InitiateFaceCamRecording();
        }
        else
        {
            Everyplay.StartRecording();
        }
    }

    /// <summary>
    /// Static, so other code can stop recording without an instance; a running face-cam session is
    /// stopped and metadata is set before the recording stops.
    /// </summary>
    public static void StopRecord()
    {
        if (!EnableEveryplay || !Everyplay.IsSupported() || !Everyplay.IsRecordingSupported())
        {
            return;
        }

        // Stop face cam session if it's running
        if (Everyplay.FaceCamIsVideoRecordingSupported() && 
            Everyplay.FaceCamIsAudioRecordingSupported() && 
            Everyplay.FaceCamIsSessionRunning())
        {
            Everyplay.FaceCamStopSession();
        }

        Everyplay.SetMetadata(new Dictionary<string, object>() {
            { "level",Application.loadedLevelName.ToString()},
            { "id",ConfigFile.UserId},
            { "device",SystemInfo.deviceModel},
            { "version",SystemInfo.operatingSystem}
        });

        Everyplay.SetMetadata("link", ConfigFile.GooglePlayUrl);

        Everyplay.StopRecording();
    }

    private void Update()
    {
        if (!isRecording)
        {
            return;
        }

        float RealT = Time.realtimeSinceStartup;

        // Counts whole seconds of real time, unaffected by Time.timeScale, at most one per frame.
        if (RealT > lastCurrentTime + Interval)
        {
            lastCurrentTime = RealT;

            totalSeconds += 1;

            // Shown as minutes:seconds without padding, so 125 seconds reads "2:5".
            Label.text = string.Format("{0}:{1}", (int)totalSeconds / 60, (int)totalSeconds % 60);
            if(totalSeconds >= MaxSeconds)
            {
                // Clearing the flag first keeps later frames from calling StopRecord again before
                // the stopped event arrives.
                isRecording = false;
                StopRecord();
            }
        }
	}


    private void InitiateFaceCamRecording() {
        bool isPermissionGranted = Everyplay.FaceCamIsRecordingPermissionGranted();
        if (isPermissionGranted) {
            // We have a microphone access. Start the face cam session
            StartFaceCamRecording();
        } else {
            // We don't have microphone access. Request access to microphone.
            // CheckFaceCamRecordingPermission(bool) will be called with the permission result 
            Everyplay.FaceCamRequestRecordingPermission();
        }
    }
    private void StartFaceCamRecording() {
        Everyplay.FaceCamSetPreviewScaleRetina(true);
        Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopRight);
        Everyplay.FaceCamStartSession();
        // Start Everyplay session. FaceCam will record to the same .mp4 file
        Everyplay.StartRecording();
    }

	void CheckFaceCamRecordingPermission(bool granted) {
        if (granted) {
            Debug.Log("Microphone access was granted");
            // User granted microphone access. Start face cam session and recording
            StartFaceCamRecording();
        } else {
            Debug.Log("Microphone access was DENIED");
            // User denied microphone access. Start recording anyway but without face cam
            Everyplay.StartRecording();
        }
    }

    /// <summary>
    /// Model and OS-version pair, the element type of ExcludedDevices.
    /// </summary>
    public class Device{
        public string Model;
        public string OsVersion;
    }

}
