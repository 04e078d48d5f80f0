// The start: does Unity's part. Opens "SplashScene", runs frames, builds each scene that the game loads (Scenes.cs) and
// each prefab it asks for (Prefabs.cs), and takes typed commands on standard input, a line each (see README).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    public const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "SplashScene");
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true };
        reader.Start();
        while (true)
        {
            Frames(1);
            if (!lines.TryTake(out string line, 30))
            {
                if (lines.IsCompleted) break;
                continue;
            }
            Console.WriteLine("> " + line);
            if (!Commands.Run(line.Trim())) break;
        }
        Engine.Broadcast("OnApplicationQuit", null);
        // Quitting destroys every object as Unity does (OnDisable, OnDestroy), which stops the scripts' own threads.
        Engine.Reset();
        return 0;
    }

    /// <summary>Sets the engine stand-in's hooks and loads the first scene.</summary>
    public static void Start(string scene)
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.PrefabBuilder = Prefabs.Build;
        Engine.Levels.Clear();
        Engine.Levels.AddRange(Scenes.Names);
        Engine.LoadLevelNow(scene);
    }

    /// <summary>Runs frames at real pace, so the game's time limits on replies mean what they say.</summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(FrameTime);
            Thread.Sleep((int)(FrameTime * 1000));
        }
    }
}
