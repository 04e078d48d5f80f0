/*
 * Ends the round as a recorded action. Apply refuses to end a round twice, calls Start forward,
 * and then, only outside a replay, registers stats and sets up the next round. Start ties
 * isGameOver and the game-over label to the direction, so a backward seek hides the result again.
 * Forward, it also stops input, hides the GUI and fills in the time, cone count, winner and rank.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// The end of a round: controls stop, the result shows (cones, total time, winner) and the stats
/// are registered. In multiplayer the master client then counts down to the next round.
/// </summary>
public class ShowGameOverAction : GameAction
{
    public ShowGameOverAction()
    {
        this.TypeId = (ushort)GameActionsId.SHOW_GAME_OVER;
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new ShowGameOverAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        // Start forward sets isGameOver, so a second Apply on an ended round returns here and
        // stats are registered only once.
        if (session.isGameOver)
        {
            yield break;
        }
        Start(session, true);

        // A replay shows the result but registers no stats and offers no restart.
        if (session.IsReplay)
        {
            yield break;
        }

        session.RegisterStats();
        if (session.gameLogicType == "multiplayer")
        {
            // Every client sets the counter to 11, but only the master client runs AutoRestart.
            session.restartCounter = 11;
            if (PhotonNetwork.isMasterClient)
            {
                session.StartCoroutine(session.AutoRestart());
            }
        }
        else if (session.restartSingle != null)
        {
            session.restartSingle.gameObject.SetActive(true);
        }
    }

    public override void Start(GameSession session, bool forward)
    {
        session.isGameOver = forward;
        if (session.gameOverLabel != null)
        {
            session.gameOverLabel.gameObject.SetActive(forward);
        }
        if (!forward)
        {
            // Backward, only the winner name is cleared here.
            if (session.winnerLabel != null) session.winnerLabel.text = string.Empty;
            return;
        }

        if (RelayGUIInput.instance != null)
        {
            RelayGUIInput.instance.enableControls = false;
        }
        if (session.carControl != null)
        {
            session.carControl.ResetInputs();
        }
        session.HideGUI();

        if (session.totalTimeLabel != null)
        {
            session.totalTimeLabel.text = GameSessionUtil.toTimeString(session.totalTime);
        }
        if (session.rigidPlayer != null && session.countLabel != null)
        {
            session.countLabel.text = " : " + session.rigidPlayer.ConeCollected;
        }
        if (session.openReplayButton != null)
        {
            // The replay button is hidden while a replay is playing.
            session.openReplayButton.SetActive(!session.IsReplay);
        }

        if (session.gameLogicType == "multiplayer" && NetworkLobby.Instance != null && PhotonNetwork.room != null)
        {
            var ranking = NetworkLobby.Instance.GetRanking();
            // GetRanking sorts by score, lowest first, so the winner is last.
            session.winnerPlayer = ranking.Count > 0 ? ranking[ranking.Count - 1] : null;
            if (session.winnerPlayer != null && session.winnerLabel != null)
            {
                session.winnerLabel.text = session.winnerPlayer.name;
            }
            if (session.resultLikeButton != null)
            {
                // A like is offered only for a winner who is not the local player, and only
                // outside a replay.
                session.resultLikeButton.SetActive(session.winnerPlayer != null && !session.winnerPlayer.isLocal && !session.IsReplay);
            }
            session.updateRankLabel();
        }
    }
}
