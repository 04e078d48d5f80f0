// Stands in for EZ Replay Manager as Object2Record and Object2RecordnSave call it: mark4Recording registers an
// object to be recorded (and whether it is also saved with the replay). The registry is kept for the run; the
// game's own replay code (GameSession, GameManager) does the recording.
using System.Collections.Generic;
using UnityEngine;

public static class EZReplayManager
{
	/// <summary>Each object marked for recording, with whether it is saved with the replay.</summary>
	public static readonly Dictionary<GameObject, bool> Marked = new Dictionary<GameObject, bool>();

	public static void mark4Recording(GameObject go) { mark4Recording(go, false); }

	public static void mark4Recording(GameObject go, bool saveWithReplay)
	{
		if (go != null) Marked[go] = saveWithReplay;
	}
}
