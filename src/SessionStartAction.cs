using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// The end of the intro fly-by: the countdown runs and the round starts. Replays mark the start
/// here (GameManager seeks from it).
/// </summary>
public class SessionStartAction : GameAction
{
    public SessionStartAction()
    {
        this.TypeId = (ushort)GameActionsId.SESSION_START;
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new SessionStartAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
        };
    }

    /// <summary>
    /// Live, the intro camera hands over to the 3-2-1 countdown (which starts the round on "Go")
    /// and the car's tyre health is sampled once a recording interval until the round ends.
    /// </summary>
    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        if (session.IsReplay || PlayMakerProxy.Instance == null)
        {
            Start(session, true);
        }
        else
        {
            PlayMakerProxy.Instance.StopFlyBy();
            session.ShowGUI();
        }

        while (!session.IsReplay && !session.isGameOver && session.gameLogicType == "free")
        {
            session.recordTyreHealth();
            yield return new WaitForSeconds(session.recordTyreHealthInterval);
        }
    }

    public override void Start(GameSession session, bool forward)
    {
        if (!forward)
        {
            session.gameStarted = false;
            return;
        }
        session.startGame();
        session.gameStarted = true;
        session.ShowGUI();
    }
}
