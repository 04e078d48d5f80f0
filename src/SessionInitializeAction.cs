/*
 * Holds the session's starting settings as one recorded action. Write and Read move them through a
 * binary stream in a fixed order, GetMemSize sizes that stream, and Copy duplicates them. Start
 * copies the fields onto the GameSession and derives the mode flags and the game mode from the
 * logic type. It then finds the scene's spawn objects, resets the session while keeping its clock,
 * and sets up the car, its NOS, smoke, effect and slow-motion supplies. Multiplayer sessions also
 * start the portal and supply refresh coroutines on the session.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// First action of every session: the scene, car, mode and the player's stock of NOS, smoke and
/// effects. Applying it sets the session up for that mode, creates the player's car and starts
/// the intro; a replay rebuilds its session from it.
/// </summary>
public class SessionInitializeAction : GameAction
{
    /// <summary>
    /// Start gives this id to the player's car as its sessionId. SmokeButtonAction finds its car by
    /// matching sessionId.
    /// </summary>
    internal int MainCarId;
    internal string Scene;
    internal string CarModel;
    internal string GameType;
    internal string GameMode;
    internal string GameLogicType;
    internal string GameDifficulty;
    internal string RoomType;
    internal string EffectToUse;
    internal bool IsWatcher;
    internal bool IsPrivate;
    internal double Date;
    internal int AvailableSmoke;
    internal int AvailableNos;
    internal int AvailableEffect;
    internal long LastSupplyUseTime;

    public SessionInitializeAction()
    {
        this.TypeId = (ushort)GameActionsId.SESSION_INITIALIZE;
    }

    /// <summary>
    /// Field order must match Read.
    /// </summary>
    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(MainCarId);
        GameSessionUtil.WriteString(w, Scene);
        GameSessionUtil.WriteString(w, CarModel);
        GameSessionUtil.WriteString(w, GameType);
        GameSessionUtil.WriteString(w, GameMode);
        GameSessionUtil.WriteString(w, GameLogicType);
        GameSessionUtil.WriteString(w, GameDifficulty);
        GameSessionUtil.WriteString(w, RoomType);
        GameSessionUtil.WriteString(w, EffectToUse);
        w.Write(IsWatcher);
        w.Write(IsPrivate);
        w.Write(Date);
        w.Write(AvailableSmoke);
        w.Write(AvailableNos);
        w.Write(AvailableEffect);
        w.Write(LastSupplyUseTime);
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        // The fields are read after the base fields, in the order Write used. The version is only
        // passed on to the base.
        MainCarId = r.ReadInt32();
        Scene = r.ReadString();
        CarModel = r.ReadString();
        GameType = r.ReadString();
        GameMode = r.ReadString();
        GameLogicType = r.ReadString();
        GameDifficulty = r.ReadString();
        RoomType = r.ReadString();
        EffectToUse = r.ReadString();
        IsWatcher = r.ReadBoolean();
        IsPrivate = r.ReadBoolean();
        Date = r.ReadDouble();
        AvailableSmoke = r.ReadInt32();
        AvailableNos = r.ReadInt32();
        AvailableEffect = r.ReadInt32();
        LastSupplyUseTime = r.ReadInt64();
    }

    public override int GetMemSize()
    {
        // The fixed part is 4 for MainCarId, 2 for the two bools, 8 for Date, 12 for the three
        // supply counts and 8 for LastSupplyUseTime: 34 bytes on top of the base. The eight
        // strings are added below.
        int size = base.GetMemSize() + 4 + 2 + 8 + 4 * 3 + 8;
        size += GameSessionUtil.GetMemSize(Scene) + GameSessionUtil.GetMemSize(CarModel);
        size += GameSessionUtil.GetMemSize(GameType) + GameSessionUtil.GetMemSize(GameMode);
        size += GameSessionUtil.GetMemSize(GameLogicType) + GameSessionUtil.GetMemSize(GameDifficulty);
        size += GameSessionUtil.GetMemSize(RoomType) + GameSessionUtil.GetMemSize(EffectToUse);
        return size;
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        s += "Scene : " + Scene + ", CarModel : " + CarModel + ", Logic : " + GameLogicType + ", MainCarId : " + MainCarId;
        return s + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        // Every field of this class is carried over, so the copy serializes to the same bytes.
        return new SessionInitializeAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            MainCarId = MainCarId,
            Scene = Scene,
            CarModel = CarModel,
            GameType = GameType,
            GameMode = GameMode,
            GameLogicType = GameLogicType,
            GameDifficulty = GameDifficulty,
            RoomType = RoomType,
            EffectToUse = EffectToUse,
            IsWatcher = IsWatcher,
            IsPrivate = IsPrivate,
            Date = Date,
            AvailableSmoke = AvailableSmoke,
            AvailableNos = AvailableNos,
            AvailableEffect = AvailableEffect,
            LastSupplyUseTime = LastSupplyUseTime,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        // Nothing here waits, so the coroutine finishes in its first step.
        Start(session, true);
        yield break;
    }

    /// <summary>
    /// A session can't be un-initialised, so seeking backwards past it does nothing.
    /// </summary>
    public override void Start(GameSession session, bool forward)
    {
        if (!forward)
        {
            return;
        }

        session.mainCarId = MainCarId;
        session.carModel = CarModel;
        session.gameModeStr = GameMode;
        session.gameLogicType = GameLogicType;
        // An empty difficulty keeps the session's current difficulty instead of clearing it.
        if (!string.IsNullOrEmpty(GameDifficulty))
        {
            session.currentDifficulty = GameDifficulty;
        }
        session.roomType = RoomType;
        session.effectToUse = EffectToUse;
        session.isWatcher = IsWatcher;
        session.isPrivate = IsPrivate;
        // Example: logic "multiplayer" with room type "Free" sets isMulti and isHangout to true,
        // and so isFreeMode too, while gameMode still becomes MultiplayerMode.
        session.isMulti = GameLogicType == "multiplayer";
        session.isHangout = session.isMulti && RoomType == "Free";
        session.isFreeMode = GameLogicType == "free" || session.isHangout;
        session.availableSmoke = AvailableSmoke;
        session.availableNos = AvailableNos;
        session.availableEffect = AvailableEffect;
        // Consumption restarts at zero, so the stock left is exactly the available counts written
        // here.
        session.consumedSmoke = 0;
        session.consumedNos = 0;
        session.consumedEffect = 0;
        session.lastSupplyUseTime = LastSupplyUseTime;

        // Any logic type other than multiplayer, time and path falls to FreeMode, including "free"
        // and an empty string.
        if (session.gameLogicType == "multiplayer")
        {
            session.gameMode = GameSession.GameMode.MultiplayerMode;
        }
        else if (session.gameLogicType == "time")
        {
            session.gameMode = GameSession.GameMode.TimetrialMode;
        }
        else if (session.gameLogicType == "path")
        {
            session.gameMode = GameSession.GameMode.PathMode;
        }
        else
        {
            session.gameMode = GameSession.GameMode.FreeMode;
        }

        // Spawn objects are looked up before the session is reset and the car is created below.
        findSceneObjects(session);

        // A replay keeps its clock: Reset would put it back to 0 in the middle of a seek.
        float time = session.CurrentTime;
        session.Reset();
        session.CurrentTime = time;
        if (PlayMakerProxy.Instance != null)
        {
            PlayMakerProxy.Instance.Init();
        }

        // Multiplayer cars are not created by Init, so the local one is made here.
        if (session.isMulti)
        {
            session.InitCar();
        }
        session.switchTo(session.gameMode);
        session.Init();

        // The player's car gets MainCarId and is added to session.cars at most once, so actions
        // that look cars up by id find it. The Contains check avoids a duplicate when Start runs
        // again.
        if (session.rigidPlayer != null)
        {
            session.rigidPlayer.sessionId = MainCarId;
            if (!session.cars.Contains(session.rigidPlayer))
            {
                session.cars.Add(session.rigidPlayer);
            }
        }

        // These run after the stock and consumed counts above are set.
        session.nosInit();
        session.smokeInit();
        session.effectInit();
        session.slowInit();

        // Tyre bursts are set up only for plain "free" logic with a car controller. A hangout is
        // free mode, but its logic is multiplayer, so it is left out.
        if (session.gameLogicType == "free" && session.carControl != null)
        {
            session.InitTyreBurst();
        }
        if (session.isMulti)
        {
            session.StartCoroutine(session.refreshPortalMulti());
            session.StartCoroutine(session.refreshSupply());
        }
    }

    /// <summary>
    /// The scene's spawn points and the cone spree board, looked up by name and type.
    /// </summary>
    void findSceneObjects(GameSession session)
    {
        // Each lookup is skipped when the session already holds the object. A missing spawn point
        // falls back to the session's own transform, and a missing cone point falls back to the
        // spawn position.
        if (session.spawnPosition == null)
        {
            GameObject spawn = GameObject.Find("spawnPosition");
            session.spawnPosition = spawn != null ? spawn.transform : session.transform;
        }
        if (session.coneSpawnPoint == null)
        {
            GameObject cone = GameObject.Find("coneSpawnPoint");
            session.coneSpawnPoint = cone != null ? cone.transform : session.spawnPosition;
        }
        if (session.coneSpree == null)
        {
            // This stays null if the scene has no ConeSpreeManager.
            session.coneSpree = UnityEngine.Object.FindObjectOfType<ConeSpreeManager>();
        }
    }
}
