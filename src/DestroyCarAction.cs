/*
 * Removes a car by CarId. In replays the car is only hidden, so a rewind can show it again;
 * otherwise its object is destroyed. Only CarId is serialized after the base times.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
public class DestroyCarAction : GameAction {

    internal int CarId;

    public DestroyCarAction()
    {
        this.TypeId = (ushort)GameActionsId.sDESTROY_CAR;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);

        w.Write(this.CarId);
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        s += "    CarId : " + CarId;
        return s += Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);

        this.CarId = r.ReadInt32();
    }

    public override GameAction Copy()
    {
        return new DestroyCarAction()
        {
            TimeStart = this.TimeStart,
            TimeEnd = this.TimeEnd,
            CarId = this.CarId,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false) {

        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward) {

        // The car must already be registered in session.cars, as CreateCarAction does.
        NetworkRigidbody car = session.cars.Find(x => x.sessionId == this.CarId);
        if (car == null)
        {
            Debug.LogError("unable to find car " + CarId);
            return;
        }

        if (session.IsReplay)
        {
            // Forward hides the car and backward re-activates it; an unknown CarId is logged and
            // ignored.
            car.gameObject.SetActive(!forward);
        }
        else
        {
            GameObject.Destroy(car.gameObject);
        }
    }
}
