using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// A press of a button that switches one of the car's tools on or off (axle, siren, vanish). The toggle is its own
/// undo, so seeking backwards toggles again. Each button's class names its id, its copy and the tool it toggles.
/// </summary>
public abstract class CarToggleButtonAction : GameAction
{
    internal int CarId;

    NetworkRigidbody car;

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

    protected GameAction CopyTo(CarToggleButtonAction copy)
    {
        copy.TimeStart = TimeStart;
        copy.TimeEnd = TimeEnd;
        copy.CarId = CarId;
        return copy;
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

        Toggle(car);
    }

    protected abstract void Toggle(NetworkRigidbody car);
}
