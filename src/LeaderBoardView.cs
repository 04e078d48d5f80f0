/*
 * Fetches a leaderboard and draws it. Request, run on enable and whenever Difficulty changes,
 * restarts the getBoard coroutine, which posts the user, bundle, game and the subclass's AddFields
 * to the server, parses the JSON reply into current, and calls Fill to write the player's rank and
 * score and lay out one row per top entry under rowsParent, or under this object when that is
 * unset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A leaderboard from get_leaderboard.jsp: the player's rank and score and one row per top
/// player (rows made from leaderBoardItemIcon, reused on refresh). This board is chosen by
/// difficulty; changing Difficulty fetches it again.
/// </summary>
public class LeaderBoardView : MonoBehaviour
{
	/// <summary>
	/// JsonMapper fills these fields by name from the reply text; a non-empty Error means the
	/// server refused the request.
	/// </summary>
	public class LeaderBoardReply
	{
		public string Error;
		public int Rank;
		public int Score;
		public List<CompetitionManager.GetScorePlayer3> Top;
	}

	public GameObject leaderBoardItemIcon;
	public Transform rowsParent;
	public float cellHeight = 40f;
	public UILabelDynamic rankLabel;
	public UILabelDynamic xpLabel;
	public Color myColor = Color.green;
	public Color notPlayerItemColor = Color.white;
	public string game = "DD";

	string difficulty = "Easy";
	public string Difficulty
	{
		get
		{
			return difficulty;
		}
		set
		{
			if (difficulty != value)
			{
				difficulty = value;
				Request();
			}
		}
	}

	protected LeaderBoardReply current;

	protected void OnEnable()
	{
		Request();
	}

	protected void Request()
	{
		UpdateButtons();
		// Buttons update even while inactive, but the fetch waits, since a coroutine cannot start
		// on an inactive object and OnEnable requests again.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		// Stopping by name drops a fetch still waiting, so a slow reply for an older difficulty or
		// game cannot overwrite the newer one.
		StopCoroutine("getBoard");
		StartCoroutine("getBoard");
	}

	protected virtual void AddFields(WWWForm form)
	{
		form.AddField("difficulty", difficulty);
	}

	protected virtual void UpdateButtons()
	{
		leaderBoardDifficultyButton.DoSelect();
	}

	IEnumerator getBoard()
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("game", game);
		AddFields(form);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_leaderboard.jsp", form);
		yield return www;
		// On any error, current and the rows keep their previous contents.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("get_leaderboard.jsp : " + www.error);
			yield break;
		}
		LeaderBoardReply reply = JsonMapper.ToObject<LeaderBoardReply>(www.text);
		if (!string.IsNullOrEmpty(reply.Error))
		{
			Debug.LogError("get_leaderboard.jsp : " + reply.Error);
			yield break;
		}
		current = reply;
		Fill();
	}

	void Fill()
	{
		if (rankLabel)
		{
			rankLabel.TextKey = current.Rank.ToString();
			rankLabel.color = myColor;
		}
		if (xpLabel)
		{
			xpLabel.TextKey = current.Score.ToString();
			xpLabel.color = myColor;
		}

		Transform parent = rowsParent != null ? rowsParent : transform;
		List<LeaderBoardItemIcon> rows = new List<LeaderBoardItemIcon>(parent.GetComponentsInChildren<LeaderBoardItemIcon>(true));
		// A missing Top counts as empty, so every existing row is destroyed below.
		List<CompetitionManager.GetScorePlayer3> top = current.Top ?? new List<CompetitionManager.GetScorePlayer3>();
		for (int i = 0; i < top.Count; i++)
		{
			CompetitionManager.GetScorePlayer3 item = top[i];
			bool isPlayerItem = item.guid == ConfigFile.UserId;
			GameObject row;
			// Rows are reused by index: with 3 rows and 5 entries, rows 0 to 2 are refilled and 2
			// are made; with 2 entries the third row is destroyed after the loop.
			if (i < rows.Count)
			{
				row = rows[i].gameObject;
			}
			else
			{
				row = (GameObject)Instantiate(leaderBoardItemIcon);
				row.transform.parent = parent;
				row.transform.localScale = leaderBoardItemIcon.transform.localScale;
			}
			row.name = "player_" + i;
			// Rows stack downward: with cellHeight 40 the third row sits at y -80.
			row.transform.localPosition = new Vector3(0f, -i * cellHeight, 0f);
			SetLabel(row, "idLabel", (i + 1).ToString(), isPlayerItem);
			SetLabel(row, "playerlabel", item.name, isPlayerItem);
			SetLabel(row, "scoreLabel", item.score.ToString(), isPlayerItem);
			UITextureDynamic flag = utiles.findChildByName<UITextureDynamic>(row, "flag");
			if (flag != null)
			{
				flag.File = "flags/flag_" + (string.IsNullOrEmpty(item.country_code) ? ConfigFile.defaultFlag : item.country_code);
			}
		}
		for (int i = top.Count; i < rows.Count; i++)
		{
			Destroy(rows[i].gameObject);
		}
	}

	void SetLabel(GameObject row, string labelName, string text, bool isPlayerItem)
	{
		UILabel label = utiles.findChildByName<UILabel>(row, labelName);
		if (label != null)
		{
			label.text = text;
			label.color = isPlayerItem ? myColor : notPlayerItemColor;
		}
	}
}
