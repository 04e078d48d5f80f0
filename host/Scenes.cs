// The scenes the game loads, built in code: only the objects and inspector references their scripts look up or bind.
// Each builder is a static method marked [Scene("name")], in a partial file of its area (Scenes.<Area>.cs).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class SceneAttribute : Attribute
{
    public readonly string Name;
    public SceneAttribute(string name) { Name = name; }
}

/// <summary>Adds an area's objects to a scene another file builds (e.g. a garage's screens), after that scene's builder.</summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class SceneAddonAttribute : SceneAttribute
{
    public SceneAddonAttribute(string name) : base(name) { }
}

public static partial class Scenes
{
    /// <summary>The scenes in build order: the CD key screen first (it loads level 1), the language check (it loads the
    /// splash by name), the splash, then the rest.</summary>
    static readonly string[] first = { "CDKey", "LanguageCheck", "SplashScene" };
    public static readonly string[] Names = first.Concat(Builders().Select(b => b.Key).Where(n => !first.Contains(n)).Distinct().OrderBy(n => n)).ToArray();

    static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, MethodInfo>> Builders()
    {
        foreach (var m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            foreach (SceneAttribute a in m.GetCustomAttributes(typeof(SceneAttribute), false))
                if (!(a is SceneAddonAttribute))
                    yield return new System.Collections.Generic.KeyValuePair<string, MethodInfo>(a.Name, m);
    }

    public static void Build(string name)
    {
        var builder = Builders().FirstOrDefault(b => b.Key == name).Value;
        if (builder == null) Debug.LogError("Level '" + name + "' (or LevelIndex) couldn't be loaded because it is not added to the build settings.");
        else builder.Invoke(null, builder.GetParameters().Length == 0 ? null : new object[] { name });
        foreach (var m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            foreach (SceneAddonAttribute a in m.GetCustomAttributes(typeof(SceneAddonAttribute), false))
                if (a.Name == name || (builder != null && a.Name == "*"))
                    m.Invoke(null, m.GetParameters().Length == 0 ? null : new object[] { name });
    }
}
