/*
 * Records placing the session's next cone and plays it in both directions. Write and Read handle
 * Pos and Up after the base fields, in the same order. Apply runs a forward Start. A forward Start
 * saves the cone's old pose, and whether any cone had been spawned before, into this instance,
 * then moves the cone. A backward Start restores that saved pose and lowers session.coneSpawned.
 * So a backward Start only undoes a forward Start of the same instance.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// Places the current cone at Pos, standing on a surface whose normal is Up. Going backwards
/// puts the cone back where it stood before.
/// </summary>
public class SpawnConeAction : GameAction
{
    internal Vector3 Pos;
    internal Vector3 Up;

    /// <summary>
    /// Undo state, filled only by a forward Start; it is neither written nor copied.
    /// </summary>
    Vector3 prevPos;
    Quaternion prevRot;
    bool hadPrev;

    public SpawnConeAction()
    {
        this.TypeId = (ushort)GameActionsId.sSPAWN_CONE;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        GameSessionUtil.Write(w, Pos);
        GameSessionUtil.Write(w, Up);
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        Pos = GameSessionUtil.ReadVector(r);
        Up = GameSessionUtil.ReadVector(r);
    }

    public override int GetMemSize()
    {
        return base.GetMemSize() + GameSessionUtil.GetMemSize(Pos) + GameSessionUtil.GetMemSize(Up);
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + "Pos : " + Pos + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        // prevPos, prevRot and hadPrev are left out, so a copy can only undo its own forward
        // Start.
        return new SpawnConeAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            Pos = Pos,
            Up = Up,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        session.createCone();
        if (session.nextCone == null)
        {
            Debug.LogError("No cone to spawn in " + session.gameLogicType);
            return;
        }

        Transform cone = session.nextCone.transform;
        if (forward)
        {
            // Read before the count goes up, so the first cone ever placed gets false.
            hadPrev = session.coneSpawned > 0;
            prevPos = cone.position;
            prevRot = cone.rotation;
            cone.position = Pos;
            // A zero Up keeps the cone upright. Up (1,0,0) turns the cone's up axis onto +x.
            cone.rotation = Quaternion.FromToRotation(Vector3.up, Up == Vector3.zero ? Vector3.up : Up);
            session.coneSpawned++;
        }
        else
        {
            // Clamped so that more backward than forward calls leave the count at 0 rather than
            // negative.
            session.coneSpawned = Mathf.Max(0, session.coneSpawned - 1);
            cone.position = prevPos;
            cone.rotation = prevRot;
        }

        session.nextConePickable = session.nextCone.GetComponent<pickableObject>();
        if (session.nextConePickable != null)
        {
            // Going back hides the cone only when no cone had been spawned before this one.
            session.nextConePickable.visible = forward || hadPrev;
        }

        FollowCone.NewCone(session.nextCone);
        if (session.camLookAt != null)
        {
            session.UpdateLookAtTarget();
        }
        if (session.laserLookAtTarget != null)
        {
            session.LaserOnCone();
        }
    }
}
