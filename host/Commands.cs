// The host's typed commands: click, type, key, wait, load, show, prefs, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Commands
{
    /// <summary>Runs one command line; returns false on quit.</summary>
    public static bool Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return true;
        string[] parts = line.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "click": Click(arg); break;
            case "type":
                int cut = arg.IndexOf(' ');
                Type(cut < 0 ? arg : arg.Substring(0, cut), cut < 0 ? "" : arg.Substring(cut + 1));
                break;
            case "key": Key(arg); break;
            case "wait": Program.Frames(Math.Max(1, (int)(float.Parse(arg, CultureInfo.InvariantCulture) / Program.FrameTime))); break;
            case "load": Application.LoadLevel(arg); Program.Frames(2); break;
            case "show": Console.Write(Show()); break;
            case "prefs": Console.Write(Prefs()); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + parts[0]); break;
        }
        return true;
    }

    /// <summary>Finds an active object by its path from the root, or by the end of its path, or by name; "path#N" picks
    /// the Nth (from 1) of the active objects the path reaches, in the order `show` lists them (rows of one name).</summary>
    public static GameObject Find(string path)
    {
        int hash = path.LastIndexOf('#'), n;
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n))
        {
            string end = "/" + path.Substring(0, hash).TrimStart('/');
            return Roots().SelectMany(InOrder).Where(g => ("/" + PathOf(g)).EndsWith(end)).ElementAtOrDefault(n - 1);
        }
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .FirstOrDefault(g => PathOf(g).EndsWith("/" + path.TrimStart('/')));
    }

    /// <summary>The scene's root objects, in the order `show` lists them.</summary>
    static System.Collections.Generic.IEnumerable<Transform> Roots()
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).OrderBy(t => t.name);
    }

    /// <summary>The objects `show` lists under t, in its order.</summary>
    static System.Collections.Generic.IEnumerable<GameObject> InOrder(Transform t)
    {
        if (!Shown(t)) yield break;
        yield return t.gameObject;
        foreach (Transform c in t) foreach (var g in InOrder(c)) yield return g;
    }

    public static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    public static void Click(string path)
    {
        GameObject go = Find(path);
        if (go == null) { Console.WriteLine("no active object " + path); return; }
        UICamera.Click(go);
        // A collider clicked in the world gets Unity's own mouse messages too.
        foreach (string message in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" })
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        Program.Frames(2);
    }

    public static void Type(string path, string text)
    {
        GameObject go = Find(path);
        UIInput input = go == null ? null : go.GetComponent<UIInput>();
        if (input == null) { Console.WriteLine("no input at " + path); return; }
        input.text = "";
        UICamera.Type(go, text);
        Program.Frames(1);
    }

    /// <summary>Presses a key, holds it for the seconds given after its name (one frame without), and releases it.</summary>
    public static void Key(string arg)
    {
        string[] parts = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        KeyCode key;
        if (parts.Length == 0 || !Enum.TryParse(parts[0], true, out key)) { Console.WriteLine("unknown key " + arg); return; }
        Input.SetKey(key, true);
        UICamera.Key(key);
        Program.Frames(parts.Length > 1 ? Math.Max(1, (int)(float.Parse(parts[1], CultureInfo.InvariantCulture) / Program.FrameTime)) : 1);
        Input.SetKey(key, false);
        Program.Frames(1);
    }

    /// <summary>The screen as text: the active objects that carry UI, with each label's and input's text and each body's place
    /// (rows the game hides by a zero height scale are left out, as they don't show); then the sound sources with a clip.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (var root in Roots())
            if (root.GetComponentsInChildren<UIWidget>().Length > 0 || root.GetComponentsInChildren<UICamera>().Length > 0)
                Print(root, 0, sb);
        foreach (var a in Object.FindObjectsOfType<AudioSource>().Where(a => a.clip != null).OrderBy(a => a.name))
            sb.Append("sound ").Append(a.name).Append(" \"").Append(a.clip.name).Append("\" at volume ").Append(a.volume.ToString(CultureInfo.InvariantCulture)).AppendLine();
        return sb.ToString();
    }

    // Rows the game hides by a zero height scale don't show.
    static bool Shown(Transform t) { return t.gameObject.activeInHierarchy && t.localScale.y != 0; }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!Shown(t)) return;
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.enabled) sb.Append(" \"").Append(label.text).Append('"');
        UIInput input = t.GetComponent<UIInput>();
        if (input != null) sb.Append(" [input: ").Append(input.text).Append(']');
        if (t.GetComponent<Rigidbody>() != null) sb.Append(" at ").Append(t.position).Append(" heading ").Append(Mathf.RoundToInt(t.eulerAngles.y));
        sb.AppendLine();
        foreach (Transform c in t) Print(c, depth + 1, sb);
    }

    public static string Prefs()
    {
        var sb = new StringBuilder();
        foreach (var kv in PlayerPrefs.All().OrderBy(k => k.Key)) sb.Append(kv.Key).Append(" = ").Append(kv.Value).AppendLine();
        return sb.ToString();
    }
}
