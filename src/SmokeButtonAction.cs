/*
 * Records one smoke press for the car whose sessionId equals CarId, with its colours. For the
 * local player's car, a forward Start spends one smoke from the stock, a backward Start gives it
 * back, and either way the car's CarSmoke is switched. Apply then drives the button's progress
 * bar, stops the smoke at the halfway point, and at the end enables or disables the button by the
 * stock left. Update01 and End handle seeks.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// A press of the smoke button: the car's tyres smoke in the player's colours for the first half
/// of the action, then the tank refills for the second half. Each press spends one smoke.
/// </summary>
public class SmokeButtonAction : GameAction
{
    internal int CarId;
    internal Color[] Colors;

    /// <summary>
    /// This is set by a forward Start that went through. A backward Start returns a smoke only if
    /// one was spent, and Apply stops early if none was.
    /// </summary>
    bool consumed;
    /// <summary>
    /// The car is cached after the first successful lookup.
    /// </summary>
    NetworkRigidbody car;

    public SmokeButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.SMOKE;
    }

    /// <summary>
    /// CarId, then the colour count and each colour as r, g, b, a.
    /// </summary>
    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(CarId);
        // A null Colors array writes a count of 0, and Read then makes an empty array, not null.
        int count = Colors == null ? 0 : Colors.Length;
        w.Write(count);
        for (int i = 0; i < count; i++)
        {
            w.Write(Colors[i].r);
            w.Write(Colors[i].g);
            w.Write(Colors[i].b);
            w.Write(Colors[i].a);
        }
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        CarId = r.ReadInt32();
        int count = r.ReadInt32();
        Colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            Colors[i] = new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        }
    }

    public override int GetMemSize()
    {
        // 8 bytes cover CarId and the count, and each colour adds 16 for four floats. Example: 3
        // colours add 56 bytes.
        return base.GetMemSize() + 8 + (Colors == null ? 0 : Colors.Length * 16);
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + "CarId : " + CarId + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new SmokeButtonAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            CarId = CarId,
            Colors = Colors == null ? null : (Color[])Colors.Clone(),
        };
    }

    CarSmoke getSmoke(GameSession session)
    {
        if (car == null)
        {
            car = session.cars.Find(x => x != null && x.sessionId == CarId);
        }
        if (car == null)
        {
            return null;
        }
        CarSmoke smoke = car.GetComponent<CarSmoke>();
        // A car without CarSmoke gets one added, so later calls find the same component.
        return smoke != null ? smoke : car.gameObject.AddComponent<CarSmoke>();
    }

    void setProgress(GameSession session, float f)
    {
        if (session.ppGuiSmoke != null)
        {
            session.ppGuiSmoke.progress = Mathf.RoundToInt(Mathf.Clamp01(f) * 100f);
        }
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        // Start leaves consumed false only when the player's own stock was empty, so nothing
        // follows.
        if (!consumed)
        {
            yield break;
        }

        // Example: a 4 s action gives half = 2. At 1 s in, the bar shows 50, falling from 100 to 0
        // at the halfway point.
        float half = (TimeEnd - TimeStart) * 0.5f;
        while (!session.isGameOver && session.CurrentTime < TimeStart + half)
        {
            setProgress(session, 1f - (session.CurrentTime - TimeStart) / half);
            yield return null;
        }

        CarSmoke smoke = getSmoke(session);
        if (smoke != null)
        {
            smoke.process = false;
        }
        session.smokeInUse = false;

        while (!session.isGameOver && session.CurrentTime < TimeEnd)
        {
            // The second half refills the bar from 0 back to 100.
            setProgress(session, (session.CurrentTime - TimeStart - half) / half);
            session.smokeButton.NotInUse();
            yield return null;
        }

        session.smokeIsDone = true;
        setProgress(session, 1f);
        // Example: 3 available and 3 consumed leaves 0, so the button is disabled.
        if (session.availableSmoke - session.consumedSmoke > 0 && !session.smokeButtonDisabled)
        {
            session.smokeButton.MakeEnabled();
        }
        else
        {
            session.smokeButton.MakeDisabled();
        }
    }

    public override void Start(GameSession session, bool forward)
    {
        CarSmoke smoke = getSmoke(session);
        // Only the local player's car changes the stock and the button. Other cars just smoke.
        bool mine = car != null && car == session.rigidPlayer;

        if (!forward)
        {
            if (smoke != null) smoke.process = false;
            // A smoke is returned only if this press spent one.
            if (consumed && mine)
            {
                session.consumedSmoke--;
                session.smokeButton.SetLabel(Mathf.Max(0, session.availableSmoke - session.consumedSmoke).ToString());
            }
            consumed = false;
            return;
        }

        if (mine)
        {
            if (session.availableSmoke - session.consumedSmoke <= 0)
            {
                return;
            }
            session.consumedSmoke++;
            session.smokeIsDone = false;
            session.smokeInUse = true;
            session.smokeButton.SetLabel(Mathf.Max(0, session.availableSmoke - session.consumedSmoke).ToString());
            session.smokeButton.InUse();
        }
        consumed = true;

        if (smoke != null)
        {
            // Recorded colours take precedence. An action without colours uses the session's saved
            // smoke colours.
            smoke.colors = Colors != null && Colors.Length > 0 ? Colors : session.loadSmokeColors();
            smoke.process = true;
        }
    }

    /// <summary>
    /// In a replay the smoke shows only during the first half.
    /// </summary>
    public override void Update01(GameSession session, bool forward, float t)
    {
        CarSmoke smoke = getSmoke(session);
        if (smoke != null)
        {
            smoke.process = t < 0.5f;
        }
    }

    public override void End(GameSession session, bool forward)
    {
        CarSmoke smoke = getSmoke(session);
        if (smoke != null)
        {
            smoke.process = false;
        }
        // A backward End marks the smoke as not done.
        session.smokeIsDone = forward;
    }
}
