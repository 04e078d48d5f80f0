/*
 * Opens or closes the window of the car identified by CarId, with backward playback doing the
 * opposite so a rewind restores the earlier state. The car and its FreeWillyWindow child component
 * are looked up on first use and cached. Open is written before CarId and read back in that order.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
public class FreeWillyWindowAction : GameAction {

    internal bool Open;
    internal int CarId;
    internal NetworkRigidbody car;
    FreeWillyWindow freewillyWindow;

    public FreeWillyWindowAction() {
        this.TypeId = (ushort)GameActionsId.FREEWILLY;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);

        w.Write(this.Open);
        w.Write( this.CarId );
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();

        return s += Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);

        this.Open = r.ReadBoolean();
        this.CarId = r.ReadInt32();
    }

    public override GameAction Copy()
    {
        return new FreeWillyWindowAction()
        {
            TimeStart = this.TimeStart,
            TimeEnd = this.TimeEnd,
            Open = this.Open,
            CarId = this.CarId
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false) {

        Start(session, true);

        yield break;
    }

    public override void Start(GameSession session, bool forward) {

        if (this.car == null)
        {
            car = session.cars.Find(x => x.sessionId == this.CarId);
        }

        // With no matching car the action quietly does nothing, unlike a missing window, which is
        // logged.
        if(car == null)
        {
            return;
        }

        if(freewillyWindow == null)
        {
            freewillyWindow = car.GetComponentInChildren<FreeWillyWindow>();
        }

        if (freewillyWindow == null)
        {
            Debug.LogError("no freewilly script ???????");
            return;
        }

        // Forward follows Open and backward inverts it: Open true opens forward and closes
        // backward, Open false closes forward and opens backward.
        if (this.Open)
        {
            if (forward)
            {
                freewillyWindow.OpenWindow();
            }
            else
            {
                freewillyWindow.CloseWindow();
            }
        }
        else
        {
            if (forward)
            {
                freewillyWindow.CloseWindow();
            }
            else
            {
                freewillyWindow.OpenWindow();
            }
        }
    }
}
