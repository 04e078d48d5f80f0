// The prefabs the game loads with Resources.Load or Instantiate, built in code like the scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Prefabs
{
    static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();

    public static GameObject Build(string path)
    {
        Func<GameObject> build;
        return builders.TryGetValue(path, out build) ? build() : null;
    }
}
