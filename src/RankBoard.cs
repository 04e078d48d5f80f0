using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A ranking board of the race HUD: a title and one row per player ("rank. name score"). It shows
/// the time trial's cone ranking, a multiplayer club board (with the button to swap to the other
/// board when there is one) or a football team.
/// </summary>
public class RankBoard : MonoBehaviour
{
	public class RankedPlayer
	{
		public PhotonPlayer player;
		public int rank;
		public string clubID;
	}

	public UILabel titleLabel;
	public UILabel[] rows;
	public GameObject swapButton;

	public void Clear ()
	{
		setTitle(string.Empty);
		for (int i = 0; rows != null && i < rows.Length; i++)
			setRow(i, null);
		if (swapButton != null)
			swapButton.SetActive(false);
	}

	/// <summary>Time trial: data comes lowest score first, so the board is filled from its end.</summary>
	public void RefreshBoardWith (string title, FollowCone.AIPlayerInfo[] data)
	{
		Clear();
		setTitle(title);
		for (int i = 0; data != null && i < data.Length; i++)
		{
			FollowCone.AIPlayerInfo info = data[data.Length - 1 - i];
			setRow(i, (i + 1) + ". " + info.name + "  " + info.score);
		}
	}

	public void RefreshBoardWith (string title, List<RankedPlayer> players, bool enableButton, bool hasOtherBoard)
	{
		Clear();
		setTitle(title);
		// The list is sorted by descending rank number, so the board is filled from its end.
		for (int i = 0; players != null && i < players.Count; i++)
		{
			RankedPlayer p = players[players.Count - 1 - i];
			setRow(i, p.rank + ". " + p.player.name + "  " + score(p.player));
		}
		if (swapButton != null)
			swapButton.SetActive(enableButton && hasOtherBoard);
	}

	public void RefreshBoardWithTeam (string teamName, List<PhotonPlayer> players, int teamScore)
	{
		Clear();
		setTitle(teamName + "  " + teamScore);
		for (int i = 0; players != null && i < players.Count; i++)
			setRow(i, (i + 1) + ". " + players[i].name);
	}

	static int score (PhotonPlayer player)
	{
		object s;
		return player != null && player.customProperties.TryGetValue("score", out s) ? (int)s : 0;
	}

	void setTitle (string title)
	{
		if (titleLabel != null)
			titleLabel.text = title;
	}

	void setRow (int i, string text)
	{
		if (rows == null || i >= rows.Length || rows[i] == null)
			return;
		rows[i].text = text ?? string.Empty;
		rows[i].gameObject.SetActive(text != null);
	}
}
