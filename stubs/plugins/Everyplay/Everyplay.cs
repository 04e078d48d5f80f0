// Stands in for the Everyplay SDK (game video recording and sharing) as EveryplayManager, GUIManager,
// NetworkLobby and NetworkChecker call it. There is no screen recorder here: recording is reported
// unsupported unless a test's own call sets TestRecordingSupported; then Start/Stop/Pause/Resume keep the
// recording state and raise RecordingStarted/RecordingStopped. FaceCam (front camera) is never supported.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	public delegate void RecordingStartedDelegate();
	public delegate void RecordingStoppedDelegate();
	public delegate void FaceCamRecordingPermissionDelegate(bool granted);

	public enum FaceCamPreviewOrigin { TopLeft, TopRight, BottomLeft, BottomRight }

	public static event RecordingStartedDelegate RecordingStarted;
	public static event RecordingStoppedDelegate RecordingStopped;
	public static event FaceCamRecordingPermissionDelegate FaceCamRecordingPermission;

	/// <summary>Test hook: false by default and never set by game code. When true, recording is supported.</summary>
	public static bool TestRecordingSupported = false;

	static bool recording, paused;

	/// <summary>Metadata given to the last recording, and how many times the sharing dialog was opened.</summary>
	public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();
	public static int SharingModalShown { get; private set; }

	public static void Initialize() { }

	public static bool IsSupported() { return TestRecordingSupported; }
	public static bool IsRecordingSupported() { return TestRecordingSupported; }
	public static bool IsRecording() { return recording; }

	public static void StartRecording()
	{
		if (!TestRecordingSupported || recording) return;
		recording = true;
		paused = false;
		Metadata.Clear();
		if (RecordingStarted != null) RecordingStarted();
	}

	public static void StopRecording()
	{
		if (!recording) return;
		recording = false;
		paused = false;
		if (RecordingStopped != null) RecordingStopped();
	}

	public static void PauseRecording() { if (recording) paused = true; }
	public static void ResumeRecording() { if (recording) paused = false; }
	public static bool IsPaused() { return paused; }

	public static void SetMetadata(Dictionary<string, object> values)
	{
		foreach (var kv in values) Metadata[kv.Key] = kv.Value;
	}

	public static void SetMetadata(string key, object value) { Metadata[key] = value; }

	public static void ShowSharingModal()
	{
		SharingModalShown++;
		Debug.Log("Everyplay: sharing dialog (no sharing service here)");
	}

	public static bool FaceCamIsVideoRecordingSupported() { return false; }
	public static bool FaceCamIsAudioRecordingSupported() { return false; }
	public static bool FaceCamIsSessionRunning() { return false; }
	public static bool FaceCamIsRecordingPermissionGranted() { return false; }

	/// <summary>No microphone here: the permission is denied.</summary>
	public static void FaceCamRequestRecordingPermission()
	{
		if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(false);
	}

	public static void FaceCamSetPreviewScaleRetina(bool autoScale) { }
	public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) { }
	public static void FaceCamStartSession() { }
	public static void FaceCamStopSession() { }
}
