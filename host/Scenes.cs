// The scenes the game loads, built in code: only the objects and inspector references their scripts look up or bind.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
    {
        { "SplashScene", Splash },
    };

    /// <summary>The scenes in build order.</summary>
    public static readonly string[] Names = { "SplashScene" };

    public static void Build(string name)
    {
        Action build;
        if (builders.TryGetValue(name, out build)) build();
        else Debug.LogError("Level '" + name + "' (or LevelIndex) couldn't be loaded because it is not added to the build settings.");
    }

    static void Splash()
    {
        new GameObject("NetworkChecker", typeof(NetworkChecker));
    }
}
