/*
 * Records a supply button press, with CarId written after the base fields. Start calls
 * Spawn(forward) on each SupplySpawnPoint in SupplySpawnPoint.all, whichever way time runs. Only a
 * live forward press stamps lastSupplyUseTime and saves it, so replays leave the refill timer
 * alone. During a replay, Update01 drives the spawn points' elapsed time from the action's
 * progress.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// A press of the supply button: every supply spawn point drops its crate, and the button waits
/// for its refill time from now. In a replay the crates follow the replay's time.
/// </summary>
public class SupplyButtonAction : GameAction
{
    internal int CarId;

    public SupplyButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.SUPPLY;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(CarId);
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        CarId = r.ReadInt32();
    }

    public override int GetMemSize()
    {
        return base.GetMemSize() + GameSessionUtil.GetMemSize(CarId);
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + "CarId : " + CarId + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new SupplyButtonAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            CarId = CarId,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        for (int i = 0; i < SupplySpawnPoint.all.Count; i++)
        {
            SupplySpawnPoint.all[i].Spawn(forward);
        }

        // The saved "supply_last_use" text keeps the refill wait across restarts.
        if (forward && !session.IsReplay)
        {
            session.lastSupplyUseTime = NetworkLobby.ServerTime;
            PlayerPrefsWrapper.SetString("supply_last_use", session.lastSupplyUseTime.ToString());
        }
    }

    public override void Update01(GameSession session, bool forward, float t)
    {
        if (!session.IsReplay)
        {
            return;
        }
        for (int i = 0; i < SupplySpawnPoint.all.Count; i++)
        {
            // t is scaled to seconds of the action's span. With TimeStart 10, TimeEnd 40 and t
            // 0.5, each point gets 15.
            SupplySpawnPoint.all[i].SetElapsed(t * (TimeEnd - TimeStart));
        }
    }
}
