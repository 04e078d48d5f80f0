using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// A press of the siren button: the police car's siren and lights (PoliceSiren) are switched on or off. The toggle is its own undo, so seeking backwards toggles again.
/// </summary>
public class SirenButtonAction : GameAction
{
    internal int CarId;

    NetworkRigidbody car;

    public SirenButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.SIREN;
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
        return new SirenButtonAction()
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
        if (car == null)
        {
            car = session.cars.Find(x => x != null && x.sessionId == CarId);
        }
        if (car == null)
        {
            Debug.LogError("unable to find car " + CarId);
            return;
        }

        PoliceSiren target = car.GetComponent<PoliceSiren>();
        if (target != null)
        {
            target.Toggle();
        }
    }
}
