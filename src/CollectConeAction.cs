/*
 * Replays a car picking up the session's current cone, and takes the pickup back off the car's
 * count when played backward. Only CarId is serialized. The car is resolved lazily and cached, and
 * oldEffect remembers the effect that was showing so a rewind can show it again.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

public class CollectConeAction : GameAction {

    internal int CarId;

    NetworkRigidbody car;
    string oldEffect;

    public CollectConeAction()
    {
        this.TypeId = (ushort)GameActionsId.sCOLLECT_CONE;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);

        w.Write(CarId);
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        return s += Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);

        CarId = r.ReadInt32();
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false) {

        Start(session , true);

        yield break;
    }

    public override GameAction Copy()
    {
        return new CollectConeAction()
        {
            TimeStart = this.TimeStart,
            TimeEnd = this.TimeEnd,
            CarId = this.CarId,
        };
    }

    public override void Start(GameSession session, bool forward) {

        if (car == null) {

            car = session.cars.Find(x => x.sessionId == this.CarId);
            if (car == null)
            {
                Debug.LogError("Unable to find car " + CarId);
                return;
            }
        }

        if(session.nextCone == null)
        {
            Debug.LogError("Unable to find cone ");
            return;
        }
        // Backward: reshow the saved effect, take one off the car's cone count and, for the
        // player's car, refresh the on-screen count.
        if(forward == false)
        {
            if (string.IsNullOrEmpty(oldEffect) == false)
            {
                session.ShowEffect(oldEffect);
            }

            car.ConeCollected--;
            if(car == session.rigidPlayer)
            {
                session.countLabel.text = " : " + car.ConeCollected.ToString();
            }
            return;
        }

        // The cone captured is whatever session.nextCone holds at that moment.
        pickableObject next = session.nextCone.GetComponent<pickableObject>();

        if (session.rigidPlayer == car)
        {
            // Only the first forward pass stores the effect, so replaying forward again does not
            // overwrite it with a later value.
            if (string.IsNullOrEmpty(oldEffect) && !string.IsNullOrEmpty(session.effectToShow))
            {
                oldEffect = session.effectToShow;
            }

            session.EffectOff();

            bool synced = true;
            // The player's pickup is captured unsynced while the cone's shatter effect still
            // exists and has not been destroyed; other cars always capture unsynced.
            if (next.shatterEffect != null && next.shatterEffect.destroyed == false)
            {
                synced = false;
            }

            ItemsDesc.captureObject(next, car.gameObject, synced);
			pickableObject.lastScreenSpace = null;
        }
        else
        {
            ItemsDesc.captureObject(next, car.gameObject, false);
			pickableObject.lastScreenSpace = null;
        }
    }
}
