// Prefabs most screens share: the message box, the progress box, the loading screen and the "manager" object.
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>
    /// Only the two button elements get colliders, so they are the box's clickable parts; the
    /// message stays a plain label.
    /// </summary>
    [Prefab("MessageBox")]
    static GameObject MessageBox()
    {
        var box = Make.Obj("MessageBox", null);
        Element("Message", box, message_button_element.ElementType.Message);
        Element("Button1", box, message_button_element.ElementType.Button1).AddComponent<BoxCollider>();
        Element("Button2", box, message_button_element.ElementType.Button2).AddComponent<BoxCollider>();
        // The "Input" and "Days" text boxes sit beside the elements, not inside them.
        Make.Input("Input", box);
        Make.Input("Days", box);
        return box;
    }

    /// <summary>
    /// Each element is a message_button_element tagged with its role, with a "Label" child for its
    /// text.
    /// </summary>
    static GameObject Element(string name, GameObject parent, message_button_element.ElementType type)
    {
        var go = Make.Obj(name, parent, typeof(message_button_element));
        go.GetComponent<message_button_element>().type = type;
        Make.Label("Label", go);
        return go;
    }

    [Prefab("ProgressMessage")]
    static GameObject ProgressMessage()
    {
        var box = Make.Obj("ProgressMessage", null);
        Make.Label("Label", box);
        return box;
    }

    [Prefab("Loading")]
    static GameObject Loading()
    {
        var go = Make.Obj("Loading", null);
        Make.Label("Title", go);
        return go;
    }

    /// <summary>
    /// Manager and GuiManager share the single "manager" object.
    /// </summary>
    [Prefab("manager")]
    static GameObject ManagerObject() { return Make.Obj("manager", null, typeof(Manager), typeof(GuiManager)); }
}
