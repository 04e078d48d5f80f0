/*
 * Replays one recorded ball pose (position, compressed rotation and a wind flag) and, when linked
 * to the following sample through Next, moves the ball between the two over time. Write, Read and
 * GetMemSize agree on the field order and size: position, one int for the rotation, then the wind
 * bool. Apply places the ball through Start. Then, each frame while the session clock lies between
 * this sample and the next, it maps the clock to a 0–1 fraction and hands it to Update01.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
public class BallStateAction : GameAction {

    internal Vector3 Position;
    internal Quaternion Rotation;
    internal bool WindActive;
    /// <summary>
    /// Following sample in time; its pose is the end point that Apply, End and Update01 interpolate
    /// toward, and End and Update01 need it set.
    /// </summary>
    internal BallStateAction Next;
    float range = 0, rangeInv = 0;

	public BallStateAction() {
        this.TypeId = (ushort)GameActionsId.sBALL_STATE;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);

        GameSessionUtil.Write(w, this.Position);
        int val = DataCompressor.Compress(this.Rotation);
        w.Write(val);

        w.Write(this.WindActive);
    }

    public override string WriteDebug() {
        string s = base.WriteDebug();
        return s += Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        this.Position = GameSessionUtil.ReadVector(r);
        int quaternion_val = r.ReadInt32();
        this.Rotation = DataCompressor.DecompressQuaternion(quaternion_val);
        this.WindActive = r.ReadBoolean();
    }

    public override int GetMemSize()
    {
        int size = base.GetMemSize();
        size += GameSessionUtil.GetMemSize( this.Position );
        size += 4;		// for rotation
        size += GameSessionUtil.GetMemSize( this.WindActive );

        return size;
    }

    public override GameAction Copy()
    {
        return new BallStateAction()
        {
            TimeStart = this.TimeStart,
            TimeEnd = this.TimeEnd,

            Position = this.Position,
            Rotation = this.Rotation,
            WindActive = this.WindActive
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false) {

        if (session.myBall == null) {
            Debug.LogError("No ball in session ");
            yield break;
        }

        Rigidbody rigid = session.myBall.rigidbody;

        Start(session, true);

        if(Next == null)
        {
            session.myBall.transform.position = this.Position;
            yield break;
        }
        // Example: TimeStart 1.0 and Next.TimeStart 1.5 give range 0.5 and rangeInv 2, so a clock
        // of 1.25 yields t = 0.5; a range of zero or less makes every t zero.
        range = Next.TimeStart - TimeStart;
        rangeInv = range > 0 ? 1f / range : 0;

        while (session.CurrentTime >= TimeStart && session.CurrentTime <= Next.TimeStart) {
            float t = (session.CurrentTime - TimeStart) * rangeInv;
            Update01(session, true, t);
            yield return null;
        }
    }

    public override void Start(GameSession session, bool forward) 
    {
        Vector3 velocity = Vector3.zero;
        float dt = 1f;

        if(this.Next != null) {

            dt = Next.TimeStart - this.TimeStart;
            velocity = (Next.Position - Position) / dt;
        }

        // Speed over the gap to the next sample, truncated to an int for the label: two positions
        // 10 units apart with dt 0.5 give 20.
        int len = (int)velocity.magnitude;
        session.myBall.ShowLabel(len);

        session.myBall.transform.position = this.Position;
        session.myBall.transform.rotation = this.Rotation;
    }

    public override void End(GameSession session, bool forward)
    {
        session.myBall.transform.position = this.Next.Position;
        session.myBall.transform.rotation = this.Next.Rotation;
    }

    public override void Update01(GameSession session, bool forward, float t)
    {
        Vector3 pos = Vector3.Lerp( this.Position , this.Next.Position, t );
        session.myBall.transform.position = pos;

        Quaternion rot = Quaternion.Slerp( this.Rotation, this.Next.Rotation, t );
        session.myBall.transform.rotation = rot;
    }
}
