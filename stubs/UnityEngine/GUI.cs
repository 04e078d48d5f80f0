// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUISkin, GUIStyle, GUIStyleState,
// GUIContent, TextAnchor, Event, EventType, EventModifiers), GUITexture and Font: nothing is drawn; buttons are never
// pressed; styles and the current event keep their values.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed partial class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static bool Button(Rect position, string text) { return false; }
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
    }

    public sealed partial class GUILayoutOption { }

    public sealed partial class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
    }

    public sealed partial class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public partial class GUIStyleState
    {
        public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
    }

    public partial class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public bool wordWrap { get; set; }
    }

    public partial class GUIContent
    {
        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12, Ignore = 11 }

    // The event OnGUI reads; the host may set Event.current before calling OnGUI.
    public sealed partial class Event
    {
        /// <summary>
        /// Event.current is never null in this stub, while Unity gives null outside OnGUI.
        /// </summary>
        public static Event current { get; set; } = new Event();
        public EventType type { get; set; } = EventType.Layout;
        public KeyCode keyCode { get; set; }
        public bool control { get; set; }
    }

    public sealed partial class GUITexture : Behaviour
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }
        /// <summary>
        /// This stub tests only pixelInset against the point and ignores the transform position,
        /// which Unity adds to the inset to place the texture on screen.
        /// </summary>
        public bool HitTest(Vector3 screenPosition) { return enabled && pixelInset.Contains(screenPosition); }
    }

    public sealed partial class Font : Object { }
}
