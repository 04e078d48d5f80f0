using UnityEngine;

/// <summary>
/// The leaderboard chosen by game (DD, DDG, DDPC tabs) and by board type (the type buttons);
/// either change fetches it again.
/// </summary>
public class LeaderBoardView2 : LeaderBoardView
{
	public enum LeaderboardType
	{
		Competition,
		Daily,
		Weekly,
		AllTime,
	}

	public UIGridSelected grid;

	LeaderboardType lType = LeaderboardType.AllTime;
	public LeaderboardType LType
	{
		get
		{
			return lType;
		}
		set
		{
			if (lType != value)
			{
				lType = value;
				Request();
			}
		}
	}

	protected override void AddFields(WWWForm form)
	{
		form.AddField("type", lType.ToString());
	}

	protected override void UpdateButtons()
	{
		leaderBoardDifficultyButton2.DoSelect();
		foreach (leaderBoardChange tab in (leaderBoardChange[])FindObjectsOfType(typeof(leaderBoardChange)))
		{
			if (tab.leaderBoardView == this)
			{
				tab.doSelect(tab.leaderGameType.ToString() == game);
			}
		}
	}

	public void ChangeToDD()
	{
		ChangeGame("DD");
	}

	public void ChangeToDDG()
	{
		ChangeGame("DDG");
	}

	public void ChangeToDDPC()
	{
		ChangeGame("DDPC");
	}

	void ChangeGame(string newGame)
	{
		if (game != newGame)
		{
			game = newGame;
			Request();
		}
	}
}
