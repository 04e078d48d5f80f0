// Test helpers: one game server stand-in on loopback with data each test writes, a fresh save folder, and the engine
// stand-in reset and driven frame by frame through the host's scene builders.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    public static readonly string ServerData = Path.Combine(Root, "server");
    public static readonly GameServer.Server Server;
    public static readonly int Port;

    static World()
    {
        Directory.CreateDirectory(Path.Combine(ServerData, "im"));
        Port = FreePort();
        Server = new GameServer.Server(ServerData) { Log = s => { } };
        // InboxManager tries the IM ports 80, 12008 and 22008 in turn: take the first of them that is free.
        foreach (int im in new[] { 12008, 22008, 80 })
        {
            try { Server.Start(Port, im); break; }
            catch (HttpListenerException) when (im != 80) { Server.Dispose(); Server = new GameServer.Server(ServerData) { Log = s => { } }; }
        }
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + Port + "/");
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Starts a case from nothing: empty saves and server data, no objects, the host's hooks set.</summary>
    public static void Reset()
    {
        Engine.Reset();
        // A timed run left mid-way keeps the race HUD's static flag, which would hide the next case's trick readouts.
        typeof(RaceManager).GetField("HudIsVisible", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        PhotonNetwork.SimulateServerRestart();
        ExitGames.Client.Photon.Chat.ChatClient.SimulateServerRestart();
        string data = Path.Combine(Root, "data-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
        foreach (var f in Directory.GetFiles(ServerData, "*", SearchOption.AllDirectories)) File.Delete(f);
        Engine.SceneBuilder = Scenes.Build;
        Engine.PrefabBuilder = Prefabs.Build;
        Engine.Levels.Clear();
        Engine.Levels.AddRange(Scenes.Names);
    }

    /// <summary>Writes the server stand-in's answer for "name.jsp".</summary>
    public static void Serve(string name, string json) { File.WriteAllText(Path.Combine(ServerData, name + ".json"), json); }

    public static void Load(string scene) { Engine.LoadLevelNow(scene); Frames(1); }

    public static void Frames(int n) { for (int i = 0; i < n; i++) { Engine.Step(1f / 30f); System.Threading.Thread.Sleep(1); } }

    /// <summary>Runs frames until the condition holds (background HTTP needs real time), failing after a timeout.</summary>
    public static void Until(Func<bool> condition, float seconds = 10f)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.UtcNow > end) throw new TimeoutException("condition not reached");
            Frames(1);
        }
    }
}
