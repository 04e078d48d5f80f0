using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// What the player has done: counters per event, the XP (which is also the matchmaking rank), the
/// ad videos watched per car, and the session being played. Each reported event is counted and
/// added to the current session; an event whose name is an achievement key ("Donut", "TigerHits",
/// "RaceFinish"...) completes that achievement the first time, and its XP is added and announced by
/// OnAddXP. The counters are kept per profile under the prefs key "GameData". When Enable is on
/// (the remote config's "EnableSaveHistory"), finished sessions are uploaded to post_history.jsp.
/// </summary>
public class GameData
{
	public const string PrefsKey = "GameData";

	/// <summary>
	/// Whether session history is kept and uploaded.
	/// </summary>
	public static bool Enable = false;

	// Saved per profile.
	public int xp;
	public int ConeMultiCount;
	public Dictionary<string, int> ad_video_watched_cars = new Dictionary<string, int>();
	public Dictionary<string, int> counters = new Dictionary<string, int>();
	public Dictionary<string, double> bests = new Dictionary<string, double>();

	/// <summary>
	/// The matchmaking rank: the player's XP.
	/// </summary>
	public int rank
	{
		get { return xp; }
	}

	/// <summary>
	/// Raised with (GameData, xp added) each time XP is won.
	/// </summary>
	public event Action<object, object> OnAddXP;

	static GameData current;
	static string currentProfile;
	static SessionV0 session;
	static float sessionStartTime;
	static List<SessionV0> finishedSessions = new List<SessionV0>();
	static List<string> itemNames = new List<string>();
	static Dictionary<string, float> starts = new Dictionary<string, float>();

	/// <summary>
	/// The data of the current profile (loaded again when the profile changes).
	/// </summary>
	public static GameData Current
	{
		get
		{
			string profile = PlayerPrefsWrapper.GetCurrentProfile();
			if (current == null || currentProfile != profile)
			{
				GameData loaded = null;
				string json = PlayerPrefsWrapper.GetString(PrefsKey, string.Empty);
				if (!string.IsNullOrEmpty(json))
				{
					try
					{
						loaded = JsonMapper.ToObject<GameData>(json);
					}
					catch (Exception e)
					{
						Debug.LogError("GameData : can not read saved data " + e.Message);
					}
				}
				current = loaded ?? new GameData();
				currentProfile = profile;
			}
			return current;
		}
	}

	public void Save()
	{
		PlayerPrefsWrapper.SetString(PrefsKey, JsonMapper.ToJson(new Saved()
		{
			xp = xp,
			ConeMultiCount = ConeMultiCount,
			ad_video_watched_cars = ad_video_watched_cars,
			counters = counters,
			bests = bests
		}));
	}

	// The saved fields only (the event is left out).
	class Saved
	{
		public int xp;
		public int ConeMultiCount;
		public Dictionary<string, int> ad_video_watched_cars;
		public Dictionary<string, int> counters;
		public Dictionary<string, double> bests;
	}

	public void AddXP(int amount)
	{
		if (amount <= 0)
			return;
		xp += amount;
		Save();
		if (OnAddXP != null)
			OnAddXP(this, amount);
	}

	public int GetCount(string type)
	{
		int n;
		return counters.TryGetValue(type, out n) ? n : 0;
	}

	#region recording

	/// <summary>
	/// Counts the event, adds it to the session, keeps the best value and completes the achievement
	/// of the same name.
	/// </summary>
	static SessionV0.Event record(string type, double value = 0, string text = null, double[] data = null)
	{
		GameData d = Current;
		int n;
		d.counters.TryGetValue(type, out n);
		d.counters[type] = n + 1;
		double best;
		if (value > 0 && (!d.bests.TryGetValue(type, out best) || value > best))
			d.bests[type] = value;
		d.Save();

		SessionV0.Event e = new SessionV0.Event() { type = type, value = value, text = text, data = data };
		if (session != null)
		{
			e.time = Time.time - sessionStartTime;
			session.events.Add(e);
		}
		completeAchievement(type);
		return e;
	}

	static void completeAchievement(string key)
	{
		if (Resources.Load("achievementList", typeof(AchievementInfoData)) == null)
			return;
		int gained = AchievementsManager.Instance.AchievementCompleted(key);
		if (gained > 0)
			Current.AddXP(gained);
	}

	static double[] flatten(Vector3[] pos, Vector3[] vel, int count)
	{
		count = Mathf.Max(0, Mathf.Min(count, Mathf.Min(pos != null ? pos.Length : 0, vel != null ? vel.Length : 0)));
		double[] data = new double[count * 6];
		for (int i = 0; i < count; i++)
		{
			data[i * 6] = pos[i].x;
			data[i * 6 + 1] = pos[i].y;
			data[i * 6 + 2] = pos[i].z;
			data[i * 6 + 3] = vel[i].x;
			data[i * 6 + 4] = vel[i].y;
			data[i * 6 + 5] = vel[i].z;
		}
		return data;
	}

	static void start(string type)
	{
		starts[type] = Time.time;
		record(type + "Start");
	}

	/// <summary>
	/// Records the finish with the seconds since the matching start and the recorded path.
	/// </summary>
	static void finish(string type, Vector3[] pos, Vector3[] vel, int count)
	{
		float begun;
		double seconds = starts.TryGetValue(type, out begun) ? Time.time - begun : 0;
		starts.Remove(type);
		record(type + "Finish", seconds, null, flatten(pos, vel, count));
	}

	public static void SessionStarted(string car, SessionV0.GameMode mode, SessionV0.GameDifficulty difficulty)
	{
		session = new SessionV0()
		{
			car = car ?? string.Empty,
			mode = (int)mode,
			difficulty = (int)difficulty,
			area = Application.loadedLevelName,
			startTime = unixNow()
		};
		sessionStartTime = Time.time;
		record("SessionStarted", 0, car);
	}

	public static void SessionFinished()
	{
		if (session == null)
			return;
		record("SessionFinished");
		session.endTime = unixNow();
		if (Enable)
			finishedSessions.Add(session);
		session = null;
	}

	public static void JoinArea(string area)
	{
		if (session != null)
			session.area = area;
		record("JoinArea", 0, area);
	}

	public static void RaceStart() { start("Race"); }
	public static void Race2Start() { start("Race2"); }
	public static void Race3Start() { start("Race3"); }
	public static void RaceFinish(Vector3[] pos, Vector3[] vel, int count) { finish("Race", pos, vel, count); }
	public static void Race2Finish(Vector3[] pos, Vector3[] vel, int count) { finish("Race2", pos, vel, count); }
	public static void Race3Finish(Vector3[] pos, Vector3[] vel, int count) { finish("Race3", pos, vel, count); }
	public static void DuneStart() { start("Dune"); }
	public static void Dune2Start() { start("Dune2"); }
	public static void DuneFinish(Vector3[] pos, Vector3[] vel, int count) { finish("Dune", pos, vel, count); }
	public static void Dune2Finish(Vector3[] pos, Vector3[] vel, int count) { finish("Dune2", pos, vel, count); }

	public static void AirTime(float seconds) { record("AirTime", seconds); }
	public static void Wheelie_Rear(float seconds) { record("WheelieRear", seconds); }
	public static void Wheelie_Front(float seconds) { record("WheelieFront", seconds); }
	public static void Wheelie_Side(float seconds) { record("WheelieSide", seconds); }

	public static void Donut() { record("Donut"); }
	public static void FireDrift() { record("FireDrift"); }
	public static void FalconSitsOnCarHood() { record("FalconSitsOnCarHood"); }
	public static void TigerHits() { record("TigerHits"); }
	public static void HatsOff() { record("HatsOff"); }
	public static void SnowManBursted() { record("SnowManBursted"); }
	public static void BulbBurst() { record("BulbBurst"); }
	public static void EffectUsed() { record("EffectUsed"); }
	public static void VideoRecorded() { record("VideoRecorded"); }
	public static void MogaInitialized() { record("MogaInitialized"); }

	public static void LikeUsed(string clubID, string clubBundle)
	{
		record("LikeUsed", 0, clubID + utiles.IdSeparator + clubBundle);
	}

	public static void ConeCollectedAt(Vector3 pos)
	{
		record("ConeCollected", 0, null, new double[] { pos.x, pos.y, pos.z });
	}

	public static void ItemSpawnedAt(Vector3 pos, int item)
	{
		record("ItemSpawned", item, null, new double[] { pos.x, pos.y, pos.z });
	}

	public static void ItemCollectedAt(Vector3 pos, int item)
	{
		record("ItemCollected", item, null, new double[] { pos.x, pos.y, pos.z });
	}

	/// <summary>
	/// A number for a pickable item name, the same for the whole run; 0 for no item.
	/// </summary>
	public static int GetItemID(string itemName)
	{
		if (string.IsNullOrEmpty(itemName))
			return 0;
		int i = itemNames.IndexOf(itemName);
		if (i < 0)
		{
			itemNames.Add(itemName);
			i = itemNames.Count - 1;
		}
		return i + 1;
	}

	/// <summary>
	/// Counts a watched ad video for the car (or the general reward with no car).
	/// </summary>
	public static void VideoAdWatched(string carId, bool nosReward)
	{
		GameData d = Current;
		if (!string.IsNullOrEmpty(carId))
		{
			int n;
			d.ad_video_watched_cars.TryGetValue(carId, out n);
			d.ad_video_watched_cars[carId] = n + 1;
		}
		record(nosReward ? "VideoAdWatchedNos" : "VideoAdWatched", 0, carId);
	}

	static long unixNow()
	{
		return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
	}

	#endregion

	#region upload

	class Runner : MonoBehaviour
	{
	}

	static Runner runner;

	/// <summary>
	/// Sends the finished sessions; onSuccess runs when they are sent or there are none to send,
	/// onFail gets the error (they are kept for the next upload).
	/// </summary>
	public static void Upload(Action onSuccess, Action<string> onFail)
	{
		if (!Enable || finishedSessions.Count == 0)
		{
			if (onSuccess != null)
				onSuccess();
			return;
		}
		if (runner == null)
		{
			GameObject go = new GameObject("GameDataUpload");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		runner.StartCoroutine(upload(onSuccess, onFail));
	}

	static IEnumerator upload(Action onSuccess, Action<string> onFail)
	{
		List<SessionV0> sending = new List<SessionV0>(finishedSessions);
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("xp", Current.xp);
		form.AddField("history", JsonMapper.ToJson(sending));
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "post_history.jsp", form);
		yield return www;

		string error = www.error;
		if (string.IsNullOrEmpty(error))
		{
			try
			{
				UploadReply reply = JsonMapper.ToObject<UploadReply>(www.text);
				if (reply != null)
					error = reply.error;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
		if (string.IsNullOrEmpty(error))
		{
			finishedSessions.RemoveAll(s => sending.Contains(s));
			if (onSuccess != null)
				onSuccess();
		}
		else
		{
			Debug.LogError("GameData upload : " + error);
			if (onFail != null)
				onFail(error);
		}
	}

	class UploadReply
	{
		public string error;
	}

	#endregion
}
