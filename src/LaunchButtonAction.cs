using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// Launch control: holding the launch button (Pressed) holds the standing car and builds up
/// launch power; the release (not Pressed) throws the car forward.
/// </summary>
public class LaunchButtonAction : GameAction
{
    internal int CarId;
    internal bool Pressed;

    NetworkRigidbody car;

    public LaunchButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.LAUNCH;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(CarId);
        w.Write(Pressed);
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        CarId = r.ReadInt32();
        Pressed = r.ReadBoolean();
    }

    public override int GetMemSize()
    {
        return base.GetMemSize() + GameSessionUtil.GetMemSize(CarId) + GameSessionUtil.GetMemSize(Pressed);
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + "CarId : " + CarId + ", Pressed : " + Pressed + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new LaunchButtonAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            CarId = CarId,
            Pressed = Pressed,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        yield break;
    }

    /// <summary>
    /// Backwards a press becomes a release and the other way round.
    /// </summary>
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

        bool pressed = forward ? Pressed : !Pressed;
        if (car == session.rigidPlayer)
        {
            session.launchPressed = pressed;
        }

        CarPhysicsController physics = car.GetComponent<CarPhysicsController>();
        if (physics == null)
        {
            physics = car.gameObject.AddComponent<CarPhysicsController>();
        }
        // Seeking in a replay only tracks the button; the recorded poses move the car.
        physics.Launch(pressed, !session.IsReplay);
    }
}
