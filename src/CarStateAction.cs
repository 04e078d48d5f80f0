/*
 * Records and replays one car's state at a moment: its pose plus the four driving inputs, linked
 * to neighbouring samples by Prev and Next. Serialization packs the rotation into one int and
 * compresses each input to a byte, combining the four bytes into a single int, so GetMemSize
 * counts 4 bytes for each. Apply resolves the car by CarId and places it through Start. Each frame
 * while the clock lies between this sample and Next, it drives Update01 with a 0–1 fraction, and
 * finally it waits for the next physics step. Start and Update01 write straight into the car's
 * transform, rigidbody and CarControl inputs.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
public class CarStateAction : GameAction {

    internal int CarId;
    internal Vector3 Position;
    internal Quaternion Rotation;
    internal float MotorInput;
    internal float SteerInput;
    internal float BrakeInput;
    internal float HandbrakeInput;
    internal CarStateAction Next;
    internal CarStateAction Prev;
    /// <summary>
    /// Car resolved from session.cars by CarId and cached; Start looks it up again only while it is
    /// null.
    /// </summary>
    internal NetworkRigidbody car;
    float range = 0, rangeInv = 0;

    public CarStateAction()
    {
        this.TypeId = (ushort)GameActionsId.sCAR_STATE;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);

        w.Write(this.CarId);
        GameSessionUtil.Write(w, this.Position);
        int val = DataCompressor.Compress(this.Rotation);
        w.Write(val);

        // Steering uses the CompressS / DecompressSFloat pair while the other three inputs use
        // Compress / DecompressFloat; Read decodes them in the same order MakeInt packed them.
        byte motorinput_val = DataCompressor.Compress(MotorInput);
        byte steerinput_val = DataCompressor.CompressS(SteerInput);
        byte brakeinpu_val = DataCompressor.Compress(BrakeInput);
        byte hbraketinput_val = DataCompressor.Compress(HandbrakeInput);

        int int_from_inputs = DataCompressor.MakeInt(motorinput_val, steerinput_val, brakeinpu_val, hbraketinput_val);
        w.Write(int_from_inputs);

    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        s += "    CarId : " + CarId + " ,";
        return s += Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);

        this.CarId = r.ReadInt32();
        this.Position = GameSessionUtil.ReadVector(r);
        int quaternion_val = r.ReadInt32();
        this.Rotation = DataCompressor.DecompressQuaternion(quaternion_val);

        int inputs = r.ReadInt32();

        byte motorinput_val = 0, steerinput_val = 0, brakeinpu_val = 0, hbraketinput_val = 0;
        DataCompressor.DecodeFromInt(inputs,
            out motorinput_val, out steerinput_val, out brakeinpu_val, out hbraketinput_val);

        this.MotorInput = DataCompressor.DecompressFloat(motorinput_val);
        this.SteerInput = DataCompressor.DecompressSFloat(steerinput_val);
        this.BrakeInput = DataCompressor.DecompressFloat(brakeinpu_val);
        this.HandbrakeInput = DataCompressor.DecompressFloat(hbraketinput_val);

    }

    public override GameAction Copy()
    {
        return new CarStateAction()
        {
            TimeStart = this.TimeStart,
            TimeEnd = this.TimeEnd,

            CarId = this.CarId,
            Position = this.Position,
            Rotation = this.Rotation,
            MotorInput = this.MotorInput,
            SteerInput = this.SteerInput,
            BrakeInput = this.BrakeInput,
            HandbrakeInput = this.HandbrakeInput,
            car = this.car
        };
    }

    public override int GetMemSize()
    {
        int size = base.GetMemSize();
        size += GameSessionUtil.GetMemSize( this.CarId );
        size += GameSessionUtil.GetMemSize( this.Position );
        size += 4;		// for rotation
        size += 4;     // for all inputs combined together
        return size;
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false) {

        // Looks the car up afresh, replacing any cached one; with no match the whole action is
        // skipped.
        car = session.cars.Find(x => x.sessionId == this.CarId);
        if (car == null) {
            Debug.LogWarning("rigid is null for car " + CarId);
            yield break;
        }

        Start(session, true);

        if (Next != null)
        {
            range = Next.TimeStart - TimeStart;
            rangeInv = range > 0 ? 1f / range : 0;
            while (session.CurrentTime <= Next.TimeStart && session.CurrentTime >= TimeStart)
            {
                float t = (session.CurrentTime - TimeStart) * rangeInv;
                Update01(session, true, t);
                yield return null;
            }
        }
        
        yield return new WaitForFixedUpdate();
    }

    public override void Start(GameSession session, bool forward)
    {

        if (car == null)
        {
            car = session.cars.Find(x => x.sessionId == this.CarId); ;
        }

        if (car == null) {
            Debug.LogError("not able to find car " + CarId);
            return;
        }

        if (car.debug)
        {
            Debug.LogError("============================= start", car);
        }


        // Rewinding past a car's first sample (no Prev) resets the car instead of posing it.
        if (forward == false && this.Prev == null)
        {
            car.Reset(false);
            return;
        }

        // Last sample: the car is pinned at this pose with all motion cleared, since there is no
        // later pose to move toward.
        if(this.Next == null)
        {
            car.rigidbody.position = this.Position;
            car.rigidbody.rotation = this.Rotation;
            car.rigidbody.velocity = Vector3.zero;
            car.rigidbody.angularVelocity = Vector3.zero;
            return;
        }

        float dt = (1f / session.recordInterval) ;
        
        car.transform.position = this.Position;
        car.transform.rotation = this.Rotation;

        Quaternion angVel = Quaternion.Inverse(this.Next.Rotation) * this.Rotation;

        CarControl control = car.carControl;
        if (control != null)
        {
            control.motorInput = this.MotorInput;
            control.steerInput = this.SteerInput;
            control.brakeInput = this.BrakeInput;
            control.handbrakeInput = this.HandbrakeInput;
        }
    }

    public override void End(GameSession session, bool forward)
    {
        if (car)
        {

            // End only re-resolves the car from session.cars when one is already cached; it does
            // not move the car.
            car = session.cars.Find(x => x.sessionId == this.CarId);

        }
    }

    public override void Update01(GameSession session, bool forward, float t) {

        if (this.Next == null)
        {
            return;
        }

        if (car == null) {
            return;
        }

        // Clamped so a zero frame time cannot divide by zero in the velocity below.
        float dt = Mathf.Max( Time.deltaTime, 0.001f );

        Vector3 pos = Vector3.Lerp(this.Position, this.Next.Position, t);
        // Velocity is set to cover the gap from the current transform to the interpolated point in
        // one frame, before the transform is snapped there; a gap of 0.5 units with dt 0.02 gives
        // a speed of 25.
        car.rigidbody.velocity = (pos - car.transform.position ) / dt;
        car.transform.position = pos;

        Quaternion rot = Quaternion.Slerp( this.Rotation, this.Next.Rotation, t );
        car.transform.rotation = rot;


        if (car.carControl == null)
        {
            // CarControl is fetched lazily; the input lines below use it without a further null
            // check.
            car.carControl = car.GetComponent<CarControl>();
        }

        CarControl control = car.carControl;

        // Each input is interpolated linearly: motor 0.2 here and 0.6 in Next at t = 0.5 gives
        // 0.4.
        control.motorInput = this.MotorInput + ( (this.Next.MotorInput - this.MotorInput) * t );
        control.steerInput = this.SteerInput + ((this.Next.SteerInput - this.SteerInput) * t);
        control.brakeInput = this.BrakeInput + ((this.Next.BrakeInput - this.BrakeInput) * t);
        control.handbrakeInput = this.HandbrakeInput + ((this.Next.HandbrakeInput - this.HandbrakeInput) * t);
    }
}
