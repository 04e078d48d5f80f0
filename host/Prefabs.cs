// The prefabs the game loads with Resources.Load or Instantiate, built in code like the scenes.
// Each builder is a static method returning the prefab's root, marked [Prefab("path")], in Prefabs.<Area>.cs.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class PrefabAttribute : Attribute
{
    public readonly string Path;
    public PrefabAttribute(string path) { Path = path; }
}

public static partial class Prefabs
{
    public static GameObject Build(string path)
    {
        foreach (var m in typeof(Prefabs).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            foreach (PrefabAttribute a in m.GetCustomAttributes(typeof(PrefabAttribute), false))
                if (a.Path == path || (a.Path.EndsWith("/*") && path.StartsWith(a.Path.TrimEnd('*'))))
                    return (GameObject)m.Invoke(null, m.GetParameters().Length == 0 ? null : new object[] { path });
        return null;
    }
}
