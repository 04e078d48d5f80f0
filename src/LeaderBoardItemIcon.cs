using UnityEngine;

/// <summary>
/// Marks a leaderboard row (children scoreLabel, playerlabel, idLabel, flag), so a board can find
/// and reuse its rows.
/// </summary>
public class LeaderBoardItemIcon : MonoBehaviour
{
}
