using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Helpers of the binary replay format (vectors, strings, sizes) and the passes that link the
/// recorded samples to their neighbours after a session is loaded.
/// </summary>
public static class GameSessionUtil
{
    public static void Write(BinaryWriter w, Vector3 v)
    {
        w.Write(v.x);
        w.Write(v.y);
        w.Write(v.z);
    }

    public static Vector3 ReadVector(BinaryReader r)
    {
        float x = r.ReadSingle();
        float y = r.ReadSingle();
        float z = r.ReadSingle();
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Null is written as an empty string, so BinaryReader.ReadString always reads it back.
    /// </summary>
    public static void WriteString(BinaryWriter w, string s)
    {
        w.Write(s ?? string.Empty);
    }

    public static int GetMemSize(ushort v) { return 2; }
    public static int GetMemSize(int v) { return 4; }
    public static int GetMemSize(long v) { return 8; }
    public static int GetMemSize(float v) { return 4; }
    public static int GetMemSize(double v) { return 8; }
    public static int GetMemSize(bool v) { return 1; }
    public static int GetMemSize(Vector3 v) { return 12; }
    public static int GetMemSize(string s) { return 1 + (s == null ? 0 : System.Text.Encoding.UTF8.GetByteCount(s)); }

    public static T GetFirstAction<T>(LinkedList<GameAction> actions) where T : GameAction
    {
        for (LinkedListNode<GameAction> i = actions.First; i != null; i = i.Next)
        {
            T t = i.Value as T;
            if (t != null)
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Links every car sample to the previous and next sample of the same car, and every ball
    /// sample to the next one, starting at <paramref name="from"/> (null: the whole list).
    /// </summary>
    public static void FixBallAndCarsStates(LinkedList<GameAction> actions, LinkedListNode<GameAction> from)
    {
        Dictionary<int, CarStateAction> lastCar = new Dictionary<int, CarStateAction>();
        BallStateAction lastBall = null;
        for (LinkedListNode<GameAction> i = from ?? actions.First; i != null; i = i.Next)
        {
            CarStateAction car = i.Value as CarStateAction;
            if (car != null)
            {
                CarStateAction prev;
                lastCar.TryGetValue(car.CarId, out prev);
                car.Prev = prev;
                car.Next = null;
                if (prev != null)
                {
                    prev.Next = car;
                }
                lastCar[car.CarId] = car;
                continue;
            }

            BallStateAction ball = i.Value as BallStateAction;
            if (ball != null)
            {
                ball.Next = null;
                if (lastBall != null)
                {
                    lastBall.Next = ball;
                }
                lastBall = ball;
            }
        }
    }

    /// <summary>
    /// Links each tyre health sample to the next one so the healths can be blended between them.
    /// </summary>
    public static void FixTyreHealth(LinkedList<GameAction> actions, LinkedListNode<GameAction> from)
    {
        TyreHealthAction last = null;
        for (LinkedListNode<GameAction> i = from ?? actions.First; i != null; i = i.Next)
        {
            TyreHealthAction t = i.Value as TyreHealthAction;
            if (t == null)
            {
                continue;
            }
            t.Next = null;
            if (last != null)
            {
                last.Next = t;
            }
            last = t;
        }
    }

    /// <summary>
    /// Seconds as minutes and seconds: 75 gives "1:15", a negative time "0:00".
    /// </summary>
    public static string toTimeString(float time)
    {
        int total = Mathf.Max(0, Mathf.CeilToInt(time));
        return (total / 60) + ":" + (total % 60).ToString("00");
    }
}
