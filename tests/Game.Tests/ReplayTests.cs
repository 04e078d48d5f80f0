using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ReplayTests
{
    /// <summary>One action of every recorded class, each field set to its own value.</summary>
    static GameSessionData EveryAction()
    {
        var data = new GameSessionData { name = "every", lastBallHitTime = 3.5f };
        int k = 1;
        foreach (Type t in typeof(GameAction).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(GameAction))).OrderBy(t => t.Name))
        {
            var a = (GameAction)Activator.CreateInstance(t);
            a.TimeStart = k; a.TimeEnd = k + 0.5f;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                k++;
                object v = f.FieldType == typeof(int) ? k : f.FieldType == typeof(float) ? k + 0.25f : f.FieldType == typeof(double) ? k + 0.5
                    : f.FieldType == typeof(long) ? k * 1000L : f.FieldType == typeof(bool) ? k % 2 == 0 : f.FieldType == typeof(string) ? "s" + k
                    : f.FieldType == typeof(Vector3) ? new Vector3(k, k + 1, -k) : f.FieldType == typeof(Quaternion) ? Quaternion.Euler(k * 10, 20, 30)
                    : f.FieldType == typeof(List<GameSessionPlayer>) ? new List<GameSessionPlayer> { new GameSessionPlayer { PlayerId = k, Name = "p" + k, Country = "ae" } }
                    : (object)null;
                if (v != null) f.SetValue(a, v);
            }
            data.actions.AddLast(a);
        }
        return data;
    }

    [Fact]
    public void EveryActionIsReadBackAsItsOwnClassWithWhatItWrote()
    {
        GameSessionData data = EveryAction();
        byte[] bytes = data.Write();

        var read = new GameSessionData();
        read.Read(bytes);

        Assert.Equal(data.actions.Select(a => a.GetType()), read.actions.Select(a => a.GetType()));
        Assert.Equal("every", read.name);
        Assert.Equal(bytes, read.Write());
        // A snapshot copies each action: the copy must keep everything the file holds.
        var copies = new GameSessionData { name = "every", lastBallHitTime = 3.5f };
        foreach (GameAction a in data.actions) copies.actions.AddLast(a.Copy());
        Assert.Equal(bytes, copies.Write());
    }

    [Fact]
    public void AReplaySavedToTheFreeSlotIsListedLoadedAndDeleted()
    {
        World.Reset();
        Assert.Equal(0, GameManager.GetFreeSlot());
        GameManager.SaveReplay(EveryAction(), 0);

        Assert.Equal(1, GameManager.GetFreeSlot());
        List<GameSessionData> slots = GameManager.GetReplaies();
        Assert.Equal(30, slots.Count);
        Assert.Equal(EveryAction().Write(), slots[0].Write());
        Assert.Null(slots[1]);

        GameManager.Delete(slots[0]);
        Assert.Equal(0, GameManager.GetFreeSlot());
    }

    /// <summary>A cut file, an action id no class has, an empty file: refused with the reader's error, and deleted.</summary>
    [Theory]
    [InlineData("cut", "EndOfStreamException")]
    [InlineData("unknown id", "not able to read type 22")]
    [InlineData("empty", "EndOfStreamException")]
    public void ADamagedReplayFileIsRefusedWithItsError(string damage, string error)
    {
        World.Reset();
        var data = new GameSessionData { name = "damaged" };
        data.actions.AddLast(new SessionStartAction { TimeStart = 1 });
        byte[] bytes = data.Write();
        if (damage == "cut") bytes = bytes.Take(bytes.Length - 3).ToArray();
        if (damage == "unknown id") bytes[bytes.Length - 10] = 22;
        if (damage == "empty") bytes = new byte[0];
        string path = Path.Combine(Application.persistentDataPath, "replay0.dat");
        File.WriteAllBytes(path, bytes);

        string log = Logged(() => Assert.Null(GameManager.LoadReplay(path)));

        Assert.Contains(error, log);
        Assert.False(File.Exists(path));
        Assert.Null(GameManager.GetReplaies()[0]);
    }

    [Fact]
    public void TravelRecordMeasuresFromRToTAndPLogsIt()
    {
        World.Reset();
        var car = new GameObject("car", typeof(TravelRecord), typeof(Object2Record));
        var saved = new GameObject("saved", typeof(Object2RecordnSave));
        Key(KeyCode.R);
        for (int i = 0; i < 10; i++) { car.transform.position += new Vector3(0, 0, 1); World.Frames(1); }
        Key(KeyCode.T);
        car.transform.position += new Vector3(0, 0, 50);
        World.Frames(1);

        string log = Logged(() => Key(KeyCode.P));

        Assert.Contains("distance_ 10,", log);
        Assert.False(EZReplayManager.Marked[car]);
        Assert.True(EZReplayManager.Marked[saved]);
    }

    static void Key(KeyCode key) { Input.SetKey(key, true); World.Frames(1); Input.SetKey(key, false); }

    static string Logged(Action run)
    {
        var output = Debug.output;
        var log = new StringWriter();
        Debug.output = log;
        try { run(); } finally { Debug.output = output; }
        return log.ToString();
    }
}
