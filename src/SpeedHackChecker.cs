using UnityEngine;
using LitJson;

/// <summary>
/// Asks the IM server for its time at a fixed interval, sending the game's own clocks
/// (IMGetServerTime with the real time since start, IMGetServerTime2 with the game time). The
/// server compares how far they moved against its clock and flags a speed hack in its reply,
/// which InboxManager handles.
/// </summary>
public class SpeedHackChecker : MonoBehaviour
{
	public class IMGetServerTime
	{
		public long clientTime;
	}

	public class IMGetServerTimeReply
	{
		public string serverTime;
		public bool speedHacker;
	}

	public class IMGetServerTimeReply2
	{
		public string serverTime;
		public bool speedHacker;
	}

	public static SpeedHackChecker Instance;
	public static float lastPostedMesg1Time;
	public static float lastPostedMesg2Time;

	public float interval = 30f;
	public bool waitServerReply;
	public bool waitServerReply2;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	void Start()
	{
		InvokeRepeating("Check", interval, interval);
	}

	/// <summary>
	/// A reply that has not come within two intervals is given up, so the check goes on.
	/// </summary>
	void Check()
	{
		InboxManager im = InboxManager.instance;
		if (im == null || !im.IsAlive || !InboxManager.WelcomeReceived)
		{
			return;
		}
		float now = Time.realtimeSinceStartup;
		if (waitServerReply && now - lastPostedMesg1Time > interval * 2)
		{
			waitServerReply = false;
		}
		if (waitServerReply2 && now - lastPostedMesg2Time > interval * 2)
		{
			waitServerReply2 = false;
		}
		if (!waitServerReply)
		{
			waitServerReply = true;
			lastPostedMesg1Time = now;
			im.PostToSocket("IMGetServerTime:" + JsonMapper.ToJson(new IMGetServerTime() { clientTime = (long)(now * 1000) }), false);
		}
		if (!waitServerReply2)
		{
			waitServerReply2 = true;
			lastPostedMesg2Time = now;
			im.PostToSocket("IMGetServerTime2:" + JsonMapper.ToJson(new IMGetServerTime() { clientTime = (long)(Time.time * 1000) }), false);
		}
	}
}
