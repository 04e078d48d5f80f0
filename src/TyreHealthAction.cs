/*
 * Holds one sample of four tyre healths: front left, front right, rear left and rear right. Write
 * and Read put the four floats after the base fields in that order. Start applies the sample at t
 * 0. Update01 blends each wheel from this sample toward Next as t goes from 0 to 1. With no Next,
 * this sample is held. The session's carControl must have all four wheels, or nothing is set.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// A sample of the player's four tyre healths (taken once a second in free mode, where spikes can
/// burst tyres). A replay blends each sample into the next (Next is linked by
/// GameSessionUtil.FixTyreHealth).
/// </summary>
public class TyreHealthAction : GameAction
{
    internal float wfl_health;
    internal float wfr_health;
    internal float wrl_health;
    internal float wrr_health;
    internal TyreHealthAction Next;

    public TyreHealthAction()
    {
        this.TypeId = (ushort)GameActionsId.TYRE_HEALTH;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(wfl_health);
        w.Write(wfr_health);
        w.Write(wrl_health);
        w.Write(wrr_health);
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        wfl_health = r.ReadSingle();
        wfr_health = r.ReadSingle();
        wrl_health = r.ReadSingle();
        wrr_health = r.ReadSingle();
    }

    public override int GetMemSize()
    {
        // Four floats of 4 bytes each.
        return base.GetMemSize() + 16;
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + "health : " + wfl_health + ", " + wfr_health + ", " + wrl_health + ", " + wrr_health + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new TyreHealthAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            wfl_health = wfl_health,
            wfr_health = wfr_health,
            wrl_health = wrl_health,
            wrr_health = wrr_health,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        Update01(session, forward, 0f);
    }

    public override void Update01(GameSession session, bool forward, float t)
    {
        CarControl car = session.carControl;
        if (car == null || car.WheelFL == null || car.WheelFR == null || car.WheelRL == null || car.WheelRR == null)
        {
            return;
        }
        // A missing Next blends a sample with itself, so the health stays constant.
        TyreHealthAction next = Next ?? this;
        // Mathf.Lerp clamps t to 0..1. For example, 1.0 toward 0.5 at t 0.4 gives 0.8.
        car.WheelFL.health = Mathf.Lerp(wfl_health, next.wfl_health, t);
        car.WheelFR.health = Mathf.Lerp(wfr_health, next.wfr_health, t);
        car.WheelRL.health = Mathf.Lerp(wrl_health, next.wrl_health, t);
        car.WheelRR.health = Mathf.Lerp(wrr_health, next.wrr_health, t);
    }
}
