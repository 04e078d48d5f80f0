// Helpers of photo mode: the full-screen collider that leaves it.
using UnityEngine;

public static partial class Make
{
    /// <summary>The full-screen collider shown in photo mode: a click on it tells the photo button to leave
    /// ("OnColliderClicked"). Its object starts active; the button hides it on Awake.</summary>
    public static BoxCollider SnapshotExit(GameObject parent, GameObject button)
    {
        var exit = Obj("SnapshotExit", parent, typeof(BoxCollider), typeof(UIButtonMessage));
        exit.GetComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1f);
        var message = exit.GetComponent<UIButtonMessage>();
        message.target = button;
        message.functionName = "OnColliderClicked";
        return exit.GetComponent<BoxCollider>();
    }
}
