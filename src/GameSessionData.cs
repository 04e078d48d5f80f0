/*
 * Holds a recorded session as an ordered linked list of GameAction objects and moves it between a
 * live GameSession, a binary stream and a debug text dump. FillFrom and SetTo copy actions action
 * by action between this list and the session's, and SetTo runs GameSessionUtil fix-ups on the
 * session side. The binary layout is a header (version, name, lastBallHitTime, action count)
 * followed by tagged action records, which Read turns back into concrete action subclasses through
 * ReadAction. The remaining lookups scan the list from either end to find actions by type, car or
 * player.
 */
using System.Collections.Generic;
using System.IO;

public class GameSessionData
{
    /// <summary>
    /// Written as the first value of every stream by Write; Read uses the value stored in the
    /// stream instead of this one.
    /// </summary>
    internal static float version = 0.2f;
    public string name;
    public LinkedList<GameAction> actions = new LinkedList<GameAction>();

    public bool debug;

    /// <summary>
    /// Filled in by the replay loader with the path the data came from, and used by the delete
    /// routine to find the file.
    /// </summary>
    public string fileName; // to delete if user wants to delete it
    public float lastBallHitTime;
    public int debugViewStartIndex = -1;
    public int debugViewCount = 20;

    /// <summary>
    /// Replaces the list with a new one instead of clearing it, so this object never shares list
    /// nodes with the session.
    /// </summary>
    internal void FillFrom(GameSession session)
    {
        actions = new LinkedList<GameAction>();
        for (LinkedListNode<GameAction> i = session.actions.First; i != null; i = i.Next)
        {
            actions.AddLast(i.Value.Copy());
        }
    }

    /// <summary>
    /// The session gets a fresh list of copies, so later edits to session.actions do not add or
    /// remove nodes here; the two fix-up passes run only after the whole list is copied.
    /// </summary>
    public void SetTo(GameSession session)
    {
        session.actions = new LinkedList<GameAction>();
        for (LinkedListNode<GameAction> i = actions.First; i != null; i = i.Next)
        {
            session.actions.AddLast(i.Value.Copy());
        }

        GameSessionUtil.FixBallAndCarsStates(session.actions, null);
        GameSessionUtil.FixTyreHealth(session.actions, null);
    }

    /// <summary>
    /// Reads a ushort tag and builds the matching GameAction subclass, which then reads its own
    /// payload with the stream's version. An unknown tag throws, and the replay loader catches
    /// that, logs it and deletes the file.
    /// </summary>
    GameAction ReadAction(BinaryReader r, float version)
    {
        GameAction act = null;

        // Tag values map one to one onto action classes, so a class's number must stay the same
        // for saved files to load.
        ushort type = r.ReadUInt16();
        if (type == 0)
        {
            act = new GameAction();
            act.Read(r, version);
            return act;
        }
        if (type == 1)
        {
            act = new SessionInitializeAction();
            act.Read(r, version);
            return act;
        }
        if (type == 2)
        {
            act = new SessionStartAction();
            act.Read(r, version);
            return act;
        }
        if (type == 3)
        {
            act = new SpawnConeAction();
            act.Read(r, version);
            return act;
        }
        if (type == 4)
        {
            act = new CarStateAction();
            act.Read(r, version);
            return act;
        }
        if (type == 5)
        {
            act = new BallStateAction();
            act.Read(r, version);
            return act;
        }
        if (type == 6)
        {
            act = new CreateCarAction();
            act.Read(r, version);
            return act;
        }
        if (type == 7)
        {
            act = new CollectConeAction();
            act.Read(r, version);
            return act;
        }
        if (type == 8)
        {
            act = new ShowGameOverAction();
            act.Read(r, version);
            return act;
        }
        if (type == 9)
        {
            act = new SmokeButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 10)
        {
            act = new NosButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 11)
        {
            act = new SlowButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 12)
        {
            act = new SetTimeAction();
            act.Read(r, version);
            return act;
        }
        if (type == 13)
        {
            act = new EffectButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 14)
        {
            act = new DestroyCarAction();
            act.Read(r, version);
            return act;
        }
        if (type == 15)
        {
            act = new VanishButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 16)
        {
            act = new SirenButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 17)
        {
            act = new AxleButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 18)
        {
            act = new LaunchButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 19)
        {
            act = new PortalButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 20)
        {
            act = new SupplyButtonAction();
            act.Read(r, version);
            return act;
        }
        if (type == 21)
        {
            act = new AddPlayersAction();
            act.Read(r, version);
            return act;
        }
        if (type == 22)
        {
            act.Read(r, version);
            return act;
        }
        if (type == 23)
        {
            act.Read(r, version);
            return act;
        }
        if (type == 24)
        {
            act.Read(r, version);
            return act;
        }
        if (type == 25)
        {
            act = new FreeWillyWindowAction();
            act.Read(r, version);
            return act;
        }

        if (type == 26)
        {
            act = new TiggerCarAction();
            act.Read(r, version);
            return act;
        }

        if (type == 27)
        {
            act = new TyreHealthAction();
            act.Read(r, version);
            return act;
        }

        if (type == 28)
        {
            act.Read(r, version);
            return act;
        }

        if (type == 29)
        {
            act.Read(r, version);
            return act;
        }

        if (type == 30)
        {
            act.Read(r, version);
            return act;
        }

        if (type == 31)
        {
            act.Read(r, version);
            return act;
        }

        throw new System.Exception("not able to read type " + type);
    }

    /// <summary>
    /// Sums each action's GetMemSize and returns kilobytes; for example, actions totalling 2048
    /// give 2.
    /// </summary>
    public float GetMemSize()
    {
        float size = 0;

        for (LinkedListNode<GameAction> i = actions.First; i != null; i = i.Next)
        {
            GameAction buff = i.Value;
            size += buff.GetMemSize();
        }

        return size / 1024; // kilo
    }

    /// <summary>
    /// Convenience overload that serializes into a memory buffer and returns its bytes.
    /// </summary>
    public byte[] Write()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);

        Write(w);

        return ms.ToArray();
    }

    /// <summary>
    /// Header order (version, name, lastBallHitTime, count) must match the order Read consumes
    /// them.
    /// </summary>
    public void Write(BinaryWriter w)
    {
        w.Write(version);
        GameSessionUtil.WriteString(w, name);

        w.Write(lastBallHitTime);
        // The count is written before the records so Read knows how many tagged entries follow.
        w.Write(actions.Count);
        for (LinkedListNode<GameAction> i = actions.First; i != null; i = i.Next)
        {
            GameAction buff = i.Value;
            i.Value.Write(w);
        }
    }

    /// <summary>
    /// Builds a readable dump: a header, then each non-excluded action numbered from 0 with its
    /// WriteDebug text.
    /// </summary>
    public string WriteText(params System.Type[] execlude)
    {
        string exclu = string.Empty;
        for (int j = 0; j < execlude.Length; j++)
        {
            // Excluded type names are joined into one string separated by two spaces.
            exclu = exclu + execlude[j].ToString() + "  ";
        }

        string result = string.Empty;
        result += "version : " + version + System.Environment.NewLine;
        result += "actions count : " + actions.Count + System.Environment.NewLine;
        result += "name : " + name + System.Environment.NewLine;

        var i = actions.First;
        result += System.Environment.NewLine;
        result += System.Environment.NewLine;
        int count = 0;
        while (i != null)
        {
            GameAction buff = i.Value;
            var type = buff.GetType();
            string sType = type.ToString();
            // Matching is by text containment, so a type is skipped when its full name appears
            // anywhere in the joined exclusion string.
            if (exclu.Contains(sType))
            {
                i = i.Next;
                continue;
            }

            // The counter advances only for printed actions, so numbers stay consecutive when some
            // types are skipped.
            result += count + "-";
            count++;

            result += i.Value.WriteDebug();
            i = i.Next;
        }

        return result;
    }

    /// <summary>
    /// Wraps the bytes in a reader and parses them with the stream overload.
    /// </summary>
    public void Read(byte[] sessionData)
    {
        MemoryStream ms = new MemoryStream(sessionData);
        BinaryReader r = new BinaryReader(ms);

        Read(r);
    }

    /// <summary>
    /// Appends to the existing list without clearing it, so calling this on an object that already
    /// holds actions leaves the old ones in front.
    /// </summary>
    public void Read(BinaryReader r)
    {
        // A local version shadows the static field, so each action reads with the version the file
        // was written with.
        float version = r.ReadSingle();
        this.name = r.ReadString();
        lastBallHitTime = r.ReadSingle();
        int count = r.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            GameAction act = ReadAction(r, version);
            actions.AddLast(act);
        }
    }

    /// <summary>
    /// Time between the first and last action's start; the list must hold at least one action, and
    /// with exactly one the result is 0.
    /// </summary>
    public float GetPeriod()
    {
        LinkedListNode<GameAction> first = actions.First;
        LinkedListNode<GameAction> last = actions.Last;
        float period = last.Value.TimeStart - first.Value.TimeStart;

        return period;
    }

    /// <summary>
    /// Returns the earliest action whose runtime type is T or derives from T, or null when none
    /// exists.
    /// </summary>
    public T GetFirstAction<T>() where T : GameAction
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
    /// Same search run from the end, giving the most recent match.
    /// </summary>
    public T GetLastAction<T>() where T : GameAction
    {
        for (LinkedListNode<GameAction> i = actions.Last; i != null; i = i.Previous)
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
    /// Static form of the backwards search that works on any action list, such as a session's.
    /// </summary>
    internal static T GetLastAction<T>(LinkedList<GameAction> actList) where T : GameAction
    {
        for (LinkedListNode<GameAction> i = actList.Last; i != null; i = i.Previous)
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
    /// Scans newest first, so if one car id was created more than once the latest CreateCarAction
    /// decides the player; int.MaxValue means no match.
    /// </summary>
    public int GetPlayerIdFromCarId(int carId)
    {
        int result = int.MaxValue;
        for (LinkedListNode<GameAction> i = actions.Last; i != null; i = i.Previous)
        {
            CreateCarAction crt = i.Value as CreateCarAction;
            if (crt != null && crt.CarId == carId)
            {
                return crt.PlayerId;
            }
        }

        return result;
    }

    /// <summary>
    /// Checks AddPlayersAction entries newest first and falls back to older ones when a newer entry
    /// does not know the id; null when none has it.
    /// </summary>
    public GameSessionPlayer GetPlayer(int playerId)
    {
        for (LinkedListNode<GameAction> i = actions.Last; i != null; i = i.Previous)
        {
            AddPlayersAction crt = i.Value as AddPlayersAction;
            if (crt != null)
            {
                GameSessionPlayer result = crt.GetPlayer(playerId);
                if (result != null)
                {
                    return result;
                }
            }
        }

        return null;
    }
}
