/*
 * Records one change to the session's remaining time. Write and Read carry GameTime, and Start
 * swaps it into session.gameTime while remembering the old value for a backward seek. Both
 * directions refresh the time label.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// Sets the round's remaining time (a countdown tick or a cone's bonus) and shows it. Going
/// backwards restores the time it replaced.
/// </summary>
public class SetTimeAction : GameAction
{
    internal float GameTime;

    /// <summary>
    /// Holds the time seen by the last forward Start. Until a forward Start runs, it is 0.
    /// </summary>
    float previous;

    public SetTimeAction()
    {
        this.TypeId = (ushort)GameActionsId.SET_TIME;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(GameTime);
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        GameTime = r.ReadSingle();
    }

    public override int GetMemSize()
    {
        return base.GetMemSize() + GameSessionUtil.GetMemSize(GameTime);
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + "GameTime : " + GameTime + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new SetTimeAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            GameTime = GameTime,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        if (forward)
        {
            previous = session.gameTime;
            session.gameTime = GameTime;
        }
        else
        {
            session.gameTime = previous;
        }

        if (session.timeLeftLabel != null)
        {
            session.timeLeftLabel.text = GameSessionUtil.toTimeString(session.gameTime);
        }
    }
}
