using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// The club's own data as the server sends it.
/// </summary>
public class DriftClubInfo
{
	public int ID;
	public string name;
	public string ownerId;
	public string password;
	public bool isPublic = true;
	public bool active;
	public int point;
}

/// <summary>
/// The club's running event; end is the Unix time in seconds at which it closes.
/// </summary>
public class DriftClubEvent
{
	public int ID;
	public string title;
	public string imageUrl;
	public string end;
	public DriftClubEventType type = DriftClubEventType.Free;
}

/// <summary>
/// The club the player has joined: its info, running event (or null), members and rank.
/// </summary>
public class DriftClub
{
	public DriftClubInfo club_info;
	public DriftClubEvent club_event;
	public List<DriftClubMember> members = new List<DriftClubMember>();
	public int rank;

	/// <summary>
	/// The members' ids, which are also their chat user ids.
	/// </summary>
	public string[] GetMemberInfo()
	{
		return members.Select(x => x.profileID).ToArray();
	}
}

/// <summary>
/// Keeps the joined club (get_club.jsp) and runs the club actions against the game's server:
/// event results, leave, lock, kick, report and name change. Each reply refreshes MyClub if it is
/// on screen. Lives across scenes; made on first use.
/// </summary>
public class DriftClubManager : MonoBehaviour
{
	class ClubReply
	{
		public string error;
		public DriftClub club;
	}

	class EventResultReply
	{
		public string error;
		public List<CompetitionManager.GetScorePlayer3> results;
	}

	class ActionReply
	{
		public string error;
	}

	static DriftClubManager _instance;
	public static DriftClubManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(DriftClubManager)) as DriftClubManager;
				if (_instance == null && Application.isPlaying)
				{
					_instance = new GameObject("DriftClubManager").AddComponent<DriftClubManager>();
				}
			}
			return _instance;
		}
	}

	public DriftClub joinedClub;
	public List<CompetitionManager.GetScorePlayer3> eventResults;

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		StartCoroutine(LoadClub());
	}

	void OnLevelWasLoaded(int level)
	{
		StartCoroutine(LoadClub());
	}

	WWWForm NewForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		if (joinedClub != null && joinedClub.club_info != null)
		{
			form.AddField("clubID", joinedClub.club_info.ID);
		}
		return form;
	}

	/// <summary>
	/// Posts the form to the page and hands the reply text to onDone; a failed request logs and
	/// stops.
	/// </summary>
	IEnumerator Post(string page, WWWForm form, Action<string> onDone)
	{
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + page, form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(page + " : " + www.error);
			yield break;
		}
		try
		{
			onDone(www.text);
		}
		catch (Exception e)
		{
			Debug.LogError(page + " : unexpected answer " + e.Message);
		}
	}

	/// <summary>
	/// Runs an action page; on success refreshes the club and the screen.
	/// </summary>
	void DoAction(string page, WWWForm form, Action onSuccess)
	{
		StartCoroutine(Post(page, form, text =>
		{
			ActionReply reply = JsonMapper.ToObject<ActionReply>(text);
			if (!string.IsNullOrEmpty(reply.error))
			{
				Debug.LogError(page + " : " + reply.error);
				return;
			}
			if (onSuccess != null)
			{
				onSuccess();
			}
			RefreshScreen();
		}));
	}

	static void RefreshScreen()
	{
		if (MyClub.instance != null)
		{
			MyClub.instance.Refresh();
		}
	}

	IEnumerator LoadClub()
	{
		yield return StartCoroutine(Post("get_club.jsp", NewForm(), text =>
		{
			ClubReply reply = JsonMapper.ToObject<ClubReply>(text);
			if (!string.IsNullOrEmpty(reply.error))
			{
				Debug.LogError("get_club.jsp : " + reply.error);
				return;
			}
			joinedClub = (reply.club != null && reply.club.club_info != null) ? reply.club : null;
			RefreshScreen();
		}));
	}

	public void GetEventResult()
	{
		if (joinedClub == null || joinedClub.club_event == null)
		{
			return;
		}
		WWWForm form = NewForm();
		form.AddField("eventID", joinedClub.club_event.ID);
		StartCoroutine(Post("get_club_event_result.jsp", form, text =>
		{
			EventResultReply reply = JsonMapper.ToObject<EventResultReply>(text);
			if (!string.IsNullOrEmpty(reply.error))
			{
				Debug.LogError("get_club_event_result.jsp : " + reply.error);
				return;
			}
			eventResults = reply.results ?? new List<CompetitionManager.GetScorePlayer3>();
			if (MyClub.instance != null)
			{
				MyClub.instance.ReloadLeaderboard();
			}
		}));
	}

	/// <summary>
	/// Starts a free event for the club; the reply's club replaces the joined club.
	/// </summary>
	public void CreateEvent()
	{
		if (joinedClub == null)
		{
			return;
		}
		StartCoroutine(Post("create_club_event.jsp", NewForm(), text =>
		{
			ClubReply reply = JsonMapper.ToObject<ClubReply>(text);
			if (!string.IsNullOrEmpty(reply.error))
			{
				Debug.LogError("create_club_event.jsp : " + reply.error);
				return;
			}
			if (reply.club != null && reply.club.club_info != null)
			{
				joinedClub = reply.club;
			}
			RefreshScreen();
		}));
	}

	public void LeaveClub()
	{
		if (joinedClub == null)
		{
			return;
		}
		string channel = joinedClub.club_info.name;
		DoAction("leave_club.jsp", NewForm(), () =>
		{
			if (ChatManager.Instance != null && ChatManager.Instance.chatClient != null)
			{
				ChatManager.Instance.LeaveChannel(channel, joinedClub.GetMemberInfo());
			}
			joinedClub = null;
			eventResults = null;
		});
	}

	/// <summary>
	/// A public club becomes password protected and the other way round.
	/// </summary>
	public void ToggleLockClub()
	{
		if (joinedClub == null)
		{
			return;
		}
		bool makePublic = !joinedClub.club_info.isPublic;
		WWWForm form = NewForm();
		form.AddField("isPublic", makePublic ? "true" : "false");
		DoAction("lock_club.jsp", form, () => joinedClub.club_info.isPublic = makePublic);
	}

	public void ClubKick(string ownerId, string[] ids)
	{
		if (joinedClub == null || ids == null || ids.Length == 0)
		{
			return;
		}
		WWWForm form = NewForm();
		form.AddField("ownerID", ownerId);
		form.AddField("members", string.Join(",", ids));
		DoAction("club_kick.jsp", form, () => joinedClub.members.RemoveAll(x => ids.Contains(x.profileID)));
	}

	public void Report(string userId, ReportType type, string targetId, string clubId, string eventId, string channelData, string msg)
	{
		WWWForm form = NewForm();
		form.AddField("reporterID", userId);
		form.AddField("type", (int)type);
		form.AddField("targetID", targetId ?? string.Empty);
		form.AddField("reportedClubID", clubId ?? string.Empty);
		form.AddField("eventID", eventId ?? string.Empty);
		form.AddField("channelData", channelData ?? string.Empty);
		form.AddField("message", msg ?? string.Empty);
		DoAction("report.jsp", form, null);
	}

	public void ChangeName(string newName)
	{
		if (joinedClub == null)
		{
			return;
		}
		WWWForm form = NewForm();
		form.AddField("name", newName);
		DoAction("club_change_name.jsp", form, () =>
		{
			DriftClubMember me = joinedClub.members.Find(x => x.profileID == ConfigFile.UserId);
			if (me != null)
			{
				me.name = newName;
			}
		});
	}

	/// <summary>
	/// Chat status of a user changed; the club screen redraws its member rows if it is a member.
	/// </summary>
	public void SetUserStatus(string user, int status)
	{
		if (joinedClub == null || !joinedClub.members.Exists(x => x.profileID == user))
		{
			return;
		}
		if (MyClub.instance != null)
		{
			MyClub.instance.UpdateMemberStatus();
		}
	}
}
