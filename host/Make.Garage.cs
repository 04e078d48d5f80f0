// Helpers of the garage's builders: labels the game writes through UILabelDynamic, icons, and buttons that send a message.
using UnityEngine;

public static partial class Make
{
    /// <summary>A label written through UILabelDynamic; it shows its text because it has a font ("Main", a prefab).</summary>
    public static UILabelDynamic DynamicLabel(string name, GameObject parent, string text = "", UILabelDynamic.Type type = UILabelDynamic.Type.None)
    {
        Label(name, parent, text);
        var dyn = parent.transform.Find(name).gameObject.AddComponent<UILabelDynamic>();
        dyn.fonts = new[] { new UILabelDynamic.FontsAtlas { font = "Main" } };
        dyn.type = type;
        dyn.TextKey = text;
        return dyn;
    }

    public static UITextureDynamic Icon(string name, GameObject parent)
    {
        var icon = Obj(name, parent, typeof(UITexture), typeof(UITextureDynamic)).GetComponent<UITextureDynamic>();
        icon.File = string.Empty;
        return icon;
    }

    /// <summary>A button whose click sends functionName to target (NGUI's UIButtonMessage).</summary>
    public static GameObject MessageButton(string name, GameObject parent, GameObject target, string functionName)
    {
        var go = Button(name, parent, typeof(UIButtonMessage));
        var m = go.GetComponent<UIButtonMessage>();
        m.target = target;
        m.functionName = functionName;
        return go;
    }

    public static GameObject At(this GameObject go, float x, float y = 0)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }
}
