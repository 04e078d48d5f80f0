/*
 * Tests how replays are recorded, stored and played back. A session holding one action of every
 * concrete action class is written, read back and copied, and the bytes are compared. Replays are
 * saved to numbered slots and deleted, and damaged files are refused and removed. Recorded races
 * are played through ShowFullReplay and checked against the car-state samples they recorded,
 * including seeking and pausing. GameManager.IsFullReplay is static and shared between tests, so
 * Dispose and RecordRace reset it. Get and Set reach non-public action fields by reflection, and
 * Logged captures Debug output while a callback runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// xUnit creates one instance for each test and disposes it after that test, so Dispose runs after
/// every test in this class.
/// </summary>
public class ReplayTests : IDisposable
{
    /// <summary>A replay left playing would make the next test's race a replay too.</summary>
    public void Dispose() { GameManager.IsFullReplay = false; }

    /// <summary>One action of every recorded class, each field set to its own value.</summary>
    static GameSessionData EveryAction()
    {
        // The same name and lastBallHitTime are given to the copies at the end of the first test,
        // so only the actions can make the two written byte arrays differ.
        var data = new GameSessionData { name = "every", lastBallHitTime = 3.5f };
        // k makes every value distinct: the first action gets TimeStart 1, and if it has two
        // fields they get values from k = 2 and k = 3, so the next action starts at 3.
        int k = 1;
        // Sorting by name fixes the order of the actions, so the type sequence and bytes compared
        // later are the same on every run.
        foreach (Type t in typeof(GameAction).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(GameAction)) && !t.IsAbstract).OrderBy(t => t.Name))
        {
            var a = (GameAction)Activator.CreateInstance(t);
            a.TimeStart = k; a.TimeEnd = k + 0.5f;
            // The loop climbs from the concrete class up to, but not into, GameAction, so the base
            // time fields are set only by the line above; DeclaredOnly visits each field once, on
            // the level that declares it.
            for (Type d = t; d != typeof(GameAction); d = d.BaseType)
            foreach (FieldInfo f in d.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                k++;
                // The value depends on the field type; for example, at k = 4 an int gets 4, a
                // float 4.25, a long 4000 and a string "s4".
                object v = f.FieldType == typeof(int) ? k : f.FieldType == typeof(float) ? k + 0.25f : f.FieldType == typeof(double) ? k + 0.5
                    : f.FieldType == typeof(long) ? k * 1000L : f.FieldType == typeof(bool) ? k % 2 == 0 : f.FieldType == typeof(string) ? "s" + k
                    : f.FieldType == typeof(Vector3) ? new Vector3(k, k + 1, -k) : f.FieldType == typeof(Quaternion) ? Quaternion.Euler(k * 10, 20, 30)
                    : f.FieldType == typeof(List<GameSessionPlayer>) ? new List<GameSessionPlayer> { new GameSessionPlayer { PlayerId = k, Name = "p" + k, Country = "ae" } }
                    : (object)null;
                // A field of any other type gets null here, and skipping it leaves its default
                // value in place.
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

        // Comparing the sequences of types checks that every action id read from the file maps
        // back to the class that wrote it, in the same order.
        Assert.Equal(data.actions.Select(a => a.GetType()), read.actions.Select(a => a.GetType()));
        Assert.Equal("every", read.name);
        // Writing the read data again must give the same bytes, so every value written is also
        // read back into its field.
        Assert.Equal(bytes, read.Write());
        // A snapshot copies each action: the copy must keep everything the file holds.
        var copies = new GameSessionData { name = "every", lastBallHitTime = 3.5f };
        // Each action is copied one by one into a fresh session with the same header values, so
        // any field that Copy drops changes the bytes.
        foreach (GameAction a in data.actions) copies.actions.AddLast(a.Copy());
        Assert.Equal(bytes, copies.Write());
    }

    [Fact]
    public void AReplaySavedToTheFreeSlotIsListedLoadedAndDeleted()
    {
        // After the reset no replay file exists, so slot 0 is the free one.
        World.Reset();
        Assert.Equal(0, GameManager.GetFreeSlot());
        GameManager.SaveReplay(EveryAction(), 0);

        Assert.Equal(1, GameManager.GetFreeSlot());
        List<GameSessionData> slots = GameManager.GetReplaies();
        // The list has one entry per slot, with null where a slot holds no replay.
        Assert.Equal(30, slots.Count);
        Assert.Equal(EveryAction().Write(), slots[0].Write());
        Assert.Null(slots[1]);

        // Deleting the replay in slot 0 frees that slot again, as the last assert shows.
        GameManager.Delete(slots[0]);
        Assert.Equal(0, GameManager.GetFreeSlot());
    }

    /// <summary>A cut file, an action id no class has, an empty file: refused with the reader's error, and deleted.</summary>
    [Theory]
    [InlineData("cut", "EndOfStreamException")]
    [InlineData("unknown id", "not able to read type 32")]
    [InlineData("empty", "EndOfStreamException")]
    public void ADamagedReplayFileIsRefusedWithItsError(string damage, string error)
    {
        World.Reset();
        var data = new GameSessionData { name = "damaged" };
        data.actions.AddLast(new SessionStartAction { TimeStart = 1 });
        byte[] bytes = data.Write();
        // Dropping the last three bytes cuts the final field short, so the reader runs out of
        // stream.
        if (damage == "cut") bytes = bytes.Take(bytes.Length - 3).ToArray();
        // 32 is an action id that no class is registered for.
        if (damage == "unknown id") bytes[bytes.Length - 10] = 32; // the action's id, before its two times
        // An empty file fails on the first read.
        if (damage == "empty") bytes = new byte[0];
        // The damaged file takes slot 0's name, so both LoadReplay and the slot listing come
        // across it.
        string path = Path.Combine(Application.persistentDataPath, "replay0.dat");
        File.WriteAllBytes(path, bytes);

        // Logged holds the text the loader writes, which must contain the reader's error.
        string log = Logged(() => Assert.Null(GameManager.LoadReplay(path)));

        Assert.Contains(error, log);
        Assert.False(File.Exists(path));
        Assert.Null(GameManager.GetReplaies()[0]);
    }

    /// <summary>A time trial on ParkingDrift with the player's car driven along z, 0.1 a frame; then the round ends.</summary>
    static GameSession RecordRace(int frames)
    {
        // Clearing the flag makes RaceTests.Race start a live, recorded race rather than a replay.
        GameManager.IsFullReplay = false;
        GameSession session = RaceTests.Race("time");
        for (int i = 0; i < frames; i++)
        {
            // The car is placed directly and its velocity is zeroed each frame, so physics doesn't
            // push it off the path: with 60 frames the last placement is z = 5.9.
            session.PlayerCar.transform.position = new Vector3(0, 0, 0.1f * i);
            session.PlayerCar.rigidbody.velocity = Vector3.zero;
            World.Frames(1);
        }
        // The frame after ShowGameOver lets the end of the round be handled before the session is
        // returned.
        session.ShowGameOver();
        World.Frames(1);
        return session;
    }

    /// <summary>The recorded (time, position) samples of the player's car.</summary>
    static List<KeyValuePair<float, Vector3>> Samples(GameSessionData race)
    {
        // The player car's sessionId is the CarId that its CarStateActions carry, so filtering on
        // it keeps only the player's samples.
        int player = Get<int>(GameSession.instance.PlayerCar.GetComponent<NetworkRigidbody>(), "sessionId");
        return race.actions.OfType<CarStateAction>().Where(a => Get<int>(a, "CarId") == player)
            .Select(a => new KeyValuePair<float, Vector3>(a.TimeStart, Get<Vector3>(a, "Position"))).ToList();
    }

    static T Get<T>(object o, string field)
    {
        // The field must be a non-public instance field that GetField finds on the runtime type;
        // otherwise GetField returns null and the call throws.
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    static Vector3 Car() { return GameSession.instance.PlayerCar.transform.position; }

    [Fact]
    public void ARecordedRaceIsPlayedBackThroughItsPositionsPausedAndSought()
    {
        GameSessionData race = RecordRace(60).Snapshot;
        var samples = Samples(race);
        Assert.True(samples.Count > 8);
        // The car moves 0.1 per frame to 5.9 after 60 frames, so a last sample beyond 5 shows that
        // recording ran until near the end.
        Assert.True(samples.Last().Value.z > 5f);

        GameManager.Instance.ShowFullReplay(race);
        World.Until(() => Object.FindObjectOfType<ReplayGUI>() != null);
        var seen = new List<Vector3>();
        // A position is collected on every frame until the replay reaches game over, and each
        // recorded sample must then lie within 0.2 of some collected position.
        World.Until(() => { seen.Add(Car()); return GameSession.instance.isGameOver; });
        Assert.All(samples, s => Assert.Contains(seen, p => Vector3.Distance(p, s.Value) < 0.2f));
        Assert.Equal(samples.Last().Value, Car());

        // The slider seeks back over the round, from the start of the round to its last action.
        var mid = samples[samples.Count / 2];
        // The slider covers the span from the SessionStartAction to the last action; for example,
        // with start 2 and last action at 8, a sample at 5 maps to 0.5.
        float start = race.GetLastAction<SessionStartAction>().TimeStart, length = race.GetLastAction<GameAction>().TimeStart - start;
        Object.FindObjectOfType<ReplayGUI>().slider.sliderValue = (mid.Key - start) / length;
        // Setting sliderValue seeks right away: the car must already be at the mid sample with no
        // frame run in between.
        Assert.True(Vector3.Distance(mid.Value, Car()) < 0.01f);
        UICamera.Click(Commands.Find("ReplayGUI(Clone)/Play Pause"));
        float paused = GameSession.instance.CurrentTime;
        World.Frames(10);
        // While paused, ten frames leave the session clock unchanged and the car stays at the
        // sought sample.
        Assert.Equal(paused, GameSession.instance.CurrentTime);
        Assert.True(Vector3.Distance(mid.Value, Car()) < 0.01f);
        UICamera.Click(Commands.Find("ReplayGUI(Clone)/Play Pause"));
        World.Frames(10);
        // The second click resumes playback, so the car moves on past the mid sample.
        Assert.True(Car().z > mid.Value.z);
    }

    [Fact]
    public void ARaceSavedFromTheGameOverScreenIsListedInItsSlotAndPlayedFromIt()
    {
        GameSession session = RecordRace(30);
        var samples = Samples(session.Snapshot);
        UICamera.Click(GameObject.Find("Save Replay"));
        // The first save fills slot 0 and the second goes to the next free slot, so Slot1's label
        // shows "replay 1 (".
        UICamera.Click(GameObject.Find("Save Replay"));
        Assert.StartsWith("replay 1 (", GameObject.Find("Slot1").GetComponent<UILabel>().text);
        // Deleting slot 0 sets its label to "-" and leaves slot 1 untouched for the playback
        // below.
        UICamera.Click(Commands.Find("Slot0/Delete"));
        Assert.Equal("-", GameObject.Find("Slot0").GetComponent<UILabel>().text);

        // Clicking a filled slot loads that replay and plays it.
        UICamera.Click(GameObject.Find("Slot1"));
        World.Until(() => Object.FindObjectOfType<ReplayGUI>() != null);
        World.Until(() => GameSession.instance.isGameOver);
        // ReplayHistory is not present once the replay is playing.
        Assert.Null(Object.FindObjectOfType<ReplayHistory>());
        Assert.Equal(samples.Last().Value, Car());
        // Leaving for a scene without a race ends the replay: the next race is live.
        World.Load("CDKey");
        Assert.False(GameManager.IsFullReplay);
    }

    /// <summary>The cars are replaced while the timed track's clock, started by the driven car, still runs.</summary>
    [Fact]
    public void ARaceDrivenIntoTheTimedTrackIsReplayedAlongItsPathWithoutAnError()
    {
        GameManager.IsFullReplay = false;
        GameSession session = RaceTests.Race("time");
        // Holding UpArrow drives the car for real until it passes z = 40, so the timed track's
        // clock starts from an actual run.
        Input.SetKey(KeyCode.UpArrow, true);
        World.Until(() => Car().z > 40f);
        Input.SetKey(KeyCode.UpArrow, false);
        session.ShowGameOver();
        GameSessionData race = session.Snapshot;
        var samples = Samples(race);
        // The count of engine exceptions is taken before playback; replacing the cars during the
        // replay must not add any.
        int errors = Engine.ExceptionCount;

        GameManager.Instance.ShowFullReplay(race);
        World.Until(() => Object.FindObjectOfType<ReplayGUI>() != null);
        var seen = new List<Vector3>();
        World.Until(() => { seen.Add(Car()); return GameSession.instance.isGameOver; });
        Assert.Equal(errors, Engine.ExceptionCount);
        // Samples at the first time are skipped, and a looser tolerance of 1 is used because this
        // car was driven rather than placed.
        Assert.All(samples.Where(s => s.Key > samples[0].Key), s => Assert.Contains(seen, p => Vector3.Distance(p, s.Value) < 1f));
    }

    /// <summary>An applied car or ball state runs from its own position to the next sample's over the time between them.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnAppliedStateMovesFromItsSampleToTheNext(bool ball)
    {
        GameSession session = RaceTests.Race();
        // In the ball case a new object with a Rigidbody and a NetworkBall is moved; in the car
        // case, the player's car.
        Transform moved = ball ? new GameObject("SoccerBall", typeof(Rigidbody), typeof(NetworkBall)).transform : session.PlayerCar.transform;
        World.Frames(1);
        GameAction first = ball ? new BallStateAction() : (GameAction)new CarStateAction(), next = ball ? new BallStateAction() : (GameAction)new CarStateAction();
        first.TimeStart = session.CurrentTime;
        // The next sample is one second later, with the move running from z = 0 to z = 10.
        next.TimeStart = session.CurrentTime + 1f;
        foreach (GameAction a in new[] { first, next })
        {
            Set(a, "Position", a == first ? Vector3.zero : new Vector3(0, 0, 10));
            Set(a, "Rotation", Quaternion.identity);
            if (!ball) Set(a, "CarId", Get<int>(session.PlayerCar.GetComponent<NetworkRigidbody>(), "sessionId"));
        }
        // Linking Next gives the first state the sample it moves toward.
        Set(first, "Next", next);

        session.StartCoroutine(first.Apply(session));
        World.Frames(15);

        // The range 3 to 7 excludes both ends, so the object must be partway along the path rather
        // than still at its start or already at the next sample.
        Assert.InRange(moved.position.z, 3f, 7f);
    }

    /// <summary>
    /// Set uses the same lookup as Get, so it accepts only non-public instance fields.
    /// </summary>
    static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value); }

    [Fact]
    public void TravelRecordMeasuresFromRToTAndPLogsIt()
    {
        World.Reset();
        // The car carries both recording components, while the second object carries only
        // Object2RecordnSave, whose mark is checked at the end.
        var car = new GameObject("car", typeof(TravelRecord), typeof(Object2Record));
        var saved = new GameObject("saved", typeof(Object2RecordnSave));
        // R starts the measurement; the ten 1-unit steps that follow make a distance of 10.
        Key(KeyCode.R);
        for (int i = 0; i < 10; i++) { car.transform.position += new Vector3(0, 0, 1); World.Frames(1); }
        Key(KeyCode.T);
        // This 50-unit move comes after T stopped the measurement, so the logged distance stays at
        // 10.
        car.transform.position += new Vector3(0, 0, 50);
        World.Frames(1);

        string log = Logged(() => Key(KeyCode.P));

        Assert.Contains("distance_ 10,", log);
        Assert.False(EZReplayManager.Marked[car]);
        Assert.True(EZReplayManager.Marked[saved]);
    }

    /// <summary>
    /// The key is held for exactly one frame and then released.
    /// </summary>
    static void Key(KeyCode key) { Input.SetKey(key, true); World.Frames(1); Input.SetKey(key, false); }

    static string Logged(Action run)
    {
        var output = Debug.output;
        var log = new StringWriter();
        Debug.output = log;
        // The finally block restores the previous writer even if run throws, so a failed assertion
        // doesn't leave logging redirected.
        try { run(); } finally { Debug.output = output; }
        return log.ToString();
    }
}
