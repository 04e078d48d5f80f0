/*
 * A portal-button action that the session serializes, copies and replays: Write and Read carry the
 * base fields then CarId as a 32-bit int, and GetMemSize counts them. Applying it runs Start
 * forward, which inserts a portal pair; running it backwards deletes them.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// A press of the portal button: a pair of portals opens ahead of the car. Going backwards
/// closes them again.
/// </summary>
public class PortalButtonAction : GameAction
{
    internal int CarId;

    public PortalButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.PORTAL;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        // Read must take the fields back in this same order.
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
        // The copy keeps both times and CarId.
        return new PortalButtonAction()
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
        // With no spawner or no player car nothing happens, in either direction.
        if (PortalSpawner.instance == null || session.PlayerCar == null)
        {
            return;
        }
        if (forward)
        {
            PortalSpawner.instance.InsertPortal();
        }
        else if (PortalEnter.instance != null)
        {
            PortalSpawner.instance.DeletePortal();
        }
    }
}
