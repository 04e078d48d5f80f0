// Small helpers the scene and prefab builders share: objects under a parent with their components, NGUI labels,
// buttons and inputs, and the UI root with its camera.
using System;
using UnityEngine;

public static partial class Make
{
    public static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    public static T Add<T>(string name, GameObject parent) where T : Component { return Obj(name, parent, typeof(T)).GetComponent<T>(); }

    /// <summary>The UI root: "UI Root" with a "Camera" that has the UICamera.</summary>
    public static GameObject UiRoot(string name = "UI Root")
    {
        var root = Obj(name, null);
        Obj("Camera", root, typeof(Camera), typeof(UICamera));
        return root;
    }

    public static UILabel Label(string name, GameObject parent, string text = "")
    {
        var label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A clickable object with a collider, its label, and the given scripts.</summary>
    public static GameObject Button(string name, GameObject parent, params Type[] scripts)
    {
        var go = Obj(name, parent, typeof(BoxCollider));
        foreach (var t in scripts) go.AddComponent(t);
        Label("Label", go, name);
        return go;
    }

    public static UIInput Input(string name, GameObject parent)
    {
        var go = Obj(name, parent, typeof(BoxCollider));
        Label("Label", go);
        return go.AddComponent<UIInput>();
    }
}
