using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class GameManager : MonoBehaviour
{
    internal const bool useCachingExecute = true;
    static GameManager instance;

    static GameSession session;
    internal static string gameType = string.Empty; // textual identifier, used in level names, should be same on both Unity and site
    internal static string gameMode;
    internal static string gameDifficulty = "Easy"; // easy, normal, hard

    public static string gameLogicType = "time"; // lose, time , winloose

    // name of room, which is describing players settings, number of players, etc
    // the same roomType cannot be created twice, server will refuse request to create duplicated room
    internal static string roomType = string.Empty;

    public static bool IsFullReplay;
    public static bool isWatcher;
    internal static float lastTime;
    internal static float startTime;
    float realTimeDelta;

    float _originalFixedTime;
    public static GameManager Instance
    {
        get
        {
            if (instance == null && Application.isPlaying)
            {
                // we need to create a new game object rather than just adding the component to an empty GO since some inspectors require references to the GO
                GameObject go = new GameObject("GameManager");
                instance = go.AddComponent<GameManager>();
            }

            return instance;
        }
    }

    float lastRealTimeUpdate = -1;

    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("============ There is 2 game manager");
            Object.DestroyImmediate(gameObject);
            return;
        }

        instance = this;

        Load();
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        session = GameSession.instance;

        _originalFixedTime = Time.fixedDeltaTime;
    }

    public static void SetGameLogicType(string logic)
    {
        IsFullReplay = false;
        gameLogicType = logic;
    }

    void Load()
    {
        gameType = PlayerPrefsWrapper.GetString("gameType", gameType);
        gameMode = PlayerPrefsWrapper.GetString("gameMode", gameMode);
        gameDifficulty = PlayerPrefsWrapper.GetString("gameDifficulty", gameDifficulty);
        gameLogicType = PlayerPrefsWrapper.GetString("gameLogicType", gameLogicType);
    }

    void Save()
    {
        PlayerPrefsWrapper.SetString("gameType", gameType);
        PlayerPrefsWrapper.SetString("gameMode", gameMode);
        PlayerPrefsWrapper.SetString("gameDifficulty", gameDifficulty);
        PlayerPrefsWrapper.SetString("gameLogicType", gameLogicType);
    }

    void OnDestroy()
    {
    }

    void OnApplicationQuit()
    {
        Save();
    }

    void Update()
    {
        if (session == null)
        {
            return;
        }

        realTimeDelta = Time.realtimeSinceStartup - lastRealTimeUpdate;
        lastRealTimeUpdate = Time.realtimeSinceStartup;
        if (IsFullReplay && session.actions.Count > 0)
        {
            float t = session.CurrentTime;
            session.deltaTime = Time.deltaTime * session.speed;
            t += session.deltaTime;
            t = Mathf.Clamp(t, -0.01f, lastTime);
            if (session.CurrentTime == 0)
            {
                testttt = false;
            }
            Seek(t);

            // The replay controls come up once the replayed round has started (a session reset
            // destroys them).
            if (ReplayGUI.instance == null && session.gameStarted)
            {
                Instantiate(Resources.Load("ReplayGUI"));
            }
        }
    }

    float recordElapsed = 0.2f;

    void FixedUpdate()
    {
        if (session == null)
        {
            return;
        }

        if (!IsFullReplay)
        {
            recordElapsed += Time.fixedDeltaTime;
            if (recordElapsed >= session.recordInterval)
            {
                recordElapsed = 0;

                for (int i = 0; i < session.cars.Count; i++)
                {
                    NetworkRigidbody car = session.cars[i];
                    if (car == null)
                    {
                        continue;
                    }

                    session.recordCarState(car);
                }

                if (session.myBall != null)
                {
                    session.recordBallState(session.myBall);
                }
            }
        }
    }

    public static LinkedListNode<GameAction> GetFirstAction(float time)
    {
        for (var i = session.actions.First; i != null; i = i.Next)
        {
            if (i.Value.TimeEnd >= time && i.Value.TimeStart <= time)
            {
                return i;
            }
            if (i.Value.TimeStart >= time)
            {
                return i;
            }
        }

        return session.actions.First;
    }
    public static LinkedListNode<GameAction> GetLastAction(float time)
    {
        for (var i = session.actions.Last; i != null; i = i.Previous)
        {
            if (i.Value.TimeEnd >= time && i.Value.TimeStart <= time)
            {
                return i;
            }
            if (i.Value.TimeEnd <= time)
            {
                return i;
            }
        }

        return session.actions.Last;
    }

    public static void Seek(float seekTime)
    {
        if (seekTime < session.CurrentTime)
        {
            seekTime = Mathf.Max(seekTime, startTime + 0.01f);
        }

        if (!IsFullReplay)
        {
            return;
        }

        if (seekTime == session.CurrentTime)
        {
            return;
        }

        float from = session.CurrentTime;
        float to = seekTime;

        bool forward = to > from;

        session.CurrentTime = to;

        var first = forward ? GetFirstAction(from) : GetLastAction(from);
        var last = forward ? GetLastAction(to) : GetFirstAction(to);
        for (var i = first; i != null; i = forward ? i.Next : i.Previous)
        {
            i.Value.Seek(session, forward);
            if (i == last)
            {
                break;
            }
        }
    }
    internal GameSessionData lastReplayData;

    public void ShowFullReplay(GameSessionData sessionData)
    {
        lastReplayData = sessionData;
        lastRealTimeUpdate = Time.realtimeSinceStartup;

        GameAction lastAct = sessionData.GetLastAction<GameAction>();
        lastTime = lastAct != null ? lastAct.TimeStart : 2147483647;

        SessionStartAction startAct = sessionData.GetLastAction<SessionStartAction>();
        if (startAct == null)
        {
            Debug.LogError("No SessionStartAction");
        }
        else
        {
            startTime = startAct.TimeStart;
        }

        StopAllCoroutines();
        StartCoroutine(showFullReplay(sessionData));
    }

    IEnumerator showFullReplay(GameSessionData sessionData)
    {
        if (GameSession.instance != null)
        {
            GameSession.instance.IsReplay = true;
            GameSession.instance.CurrentTime = 0;

            GameSession.instance.actions.Clear();

            GameSession.instance.PlayerCar = null;
            GameSession.instance.cars.Clear();
            List<NetworkRigidbody> toDestroy = new List<NetworkRigidbody>(NetworkRigidbody.all);

            for (int i = 0; i < toDestroy.Count; i++)
            {
                NetworkRigidbody car = toDestroy[i];
                if (car == null)
                {
                    continue;
                }

                DestroyImmediate(car.gameObject);
            }
        }

        PhotonNetwork.Disconnect();

        switchToBallDone = false;
        IsFullReplay = true;

        GuiManager.ShowProgress("loading replay");

        SessionInitializeAction act = GameSessionUtil.GetFirstAction<SessionInitializeAction>(sessionData.actions);
        if (Application.loadedLevelName != act.Scene)
        {
            Application.LoadLevel(act.Scene);
            yield return null;
        }
        else if (ReplayHistory.instance != null)
        {
            Destroy(ReplayHistory.instance.gameObject);
        }

        sessionData.SetTo(session);
        Seek(Time.deltaTime);
        GuiManager.DestroyLastProgress();
    }

    void OnLevelWasLoaded()
    {
        session = GameSession.instance;
        // A scene without a session (the menus) ends a full replay, so the next race is live.
        if (session == null)
        {
            IsFullReplay = false;
        }
    }

    public void RestartFullReplay()
    {
        ShowFullReplay(lastReplayData);
    }

    bool testttt;
    bool switchToBallDone = false;


    public static void SaveReplay(GameSessionData session, int slot)
    {
        string name = Application.persistentDataPath + "/replay" + slot + ".dat";

        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        session.Write(w);

        byte[] bytes = ms.ToArray();
        File.WriteAllBytes(name, bytes);
    }

    public static GameSessionData LoadReplay(string path) // always contain with extention e.g(.dat)
    {
        byte[] bytes = File.ReadAllBytes(path);
        if (bytes == null)
        {
            return null;
        }

        MemoryStream ss = new MemoryStream(bytes);
        BinaryReader sr = new BinaryReader(ss);

        GameSessionData replay = new GameSessionData();
        replay.fileName = path;
        try
        {
            replay.Read(sr);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            File.Delete(path);
            return null;
        }

        return replay;
    }

    static List<string> getReplayFiles()
    {
        List<string> result = new List<string>();
        for (int i = 0; i < maxReplyCount; i++)
        {
            string name = Application.persistentDataPath + "/replay" + i + ".dat";
            if (!File.Exists(name))
            {
                result.Add(null);
            }
            else
            {
                result.Add(name);
            }
        }

        return result;
    }

    public static int GetFreeSlot()
    {
        var all = getReplayFiles();

        int idx = all.FindIndex(x => { return x == null; });
        return idx;
    }

    static int maxReplyCount = 30;
    public static List<GameSessionData> GetReplaies()
    {
        var all = getReplayFiles();

        List<GameSessionData> result = new List<GameSessionData>();

        for (int i = 0; i < all.Count; i++)
        {
            string path = all[i];
            if (string.IsNullOrEmpty(path))
            {
                result.Add(null);
                continue;
            }

            GameSessionData replay = LoadReplay(path);
            result.Add(replay);
        }

        return result;
    }

    public static void Delete(GameSessionData replay)
    {
        if (string.IsNullOrEmpty(replay.fileName))
        {
            Debug.LogError("file is empty");
            return;
        }

        if (!File.Exists(replay.fileName))
        {
            Debug.LogError("not able to find replay file :  " + replay.fileName);
            return;
        }
#if !UNITY_WEBPLAYER
        try
        {
            File.Delete(replay.fileName);
            Debug.Log("file : " + replay.fileName + " is deleted successfully");
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
#endif
    }
}
