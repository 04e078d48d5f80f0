using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// An event for the tiger riding a car (a window clicked, a cone taken...): the tiger under the
/// car gets Event queued, as it did live.
/// </summary>
public class TiggerCarAction : GameAction
{
    internal int CarId;
    internal string Event;

    public TiggerCarAction()
    {
        this.TypeId = (ushort)GameActionsId.TIGGER_CAR;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(CarId);
        GameSessionUtil.WriteString(w, Event);
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        CarId = r.ReadInt32();
        Event = r.ReadString();
    }

    public override int GetMemSize()
    {
        return base.GetMemSize() + GameSessionUtil.GetMemSize(CarId) + GameSessionUtil.GetMemSize(Event);
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + "CarId : " + CarId + ", Event : " + Event + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new TiggerCarAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            CarId = CarId,
            Event = Event,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        yield break;
    }

    /// <summary>
    /// An event can't be taken back, so only forward plays it.
    /// </summary>
    public override void Start(GameSession session, bool forward)
    {
        if (!forward || string.IsNullOrEmpty(Event))
        {
            return;
        }
        NetworkRigidbody car = session.cars.Find(x => x != null && x.sessionId == CarId);
        Tiger tiger = car != null ? car.GetComponentInChildren<Tiger>() : null;
        if (tiger != null)
        {
            tiger.Events.Add(Event);
        }
    }
}
