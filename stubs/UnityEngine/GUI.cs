// Stand-in for UnityEngine's immediate-mode GUI, Event and Input: input comes from the host each frame; GUI draws nothing and records each control.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum EventType { MouseDown, MouseUp, MouseDrag, Repaint }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public class GUIStyleState { public Texture2D background; }

    [Serializable]
    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState(),
            onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
        public GUIStyle() { }
        public GUIStyle(string name) { this.name = name; }
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUIStyle button = new GUIStyle("button"), label = new GUIStyle("label"), toggle = new GUIStyle("toggle");
    }

    public class Event
    {
        public EventType type;
        public Vector2 mousePosition;
        public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
    }

    public static class GUI
    {
        // One control drawn in the frame: what the screen shows.
        public class Control
        {
            public string kind, text, image, style;
            public Rect rect;
            public bool on;
            public override string ToString()
            {
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ({1:0},{2:0} {3:0}x{4:0}){5}{6}{7}{8}", kind, rect.x, rect.y, rect.width, rect.height,
                    string.IsNullOrEmpty(style) ? "" : " style=" + style, string.IsNullOrEmpty(image) ? "" : " image=" + image,
                    string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", "\\n") + "\"", kind == "toggle" ? (on ? " on" : " off") : "");
            }
        }

        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static bool clickUsed;
        public static readonly List<Control> Controls = new List<Control>();
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;

        internal static void BeginFrame() { Controls.Clear(); groups.Clear(); clickUsed = false; color = Color.white; }

        static Vector2 Offset { get { return groups.Count == 0 ? Vector2.zero : groups.Peek(); } }
        static Rect Place(Rect r) { return new Rect(r.x + Offset.x, r.y + Offset.y, r.width, r.height); }
        static string Name(GUIStyle s) { return s == null ? null : !string.IsNullOrEmpty(s.name) ? s.name : s.normal.background != null ? s.normal.background.name : null; }
        static Control Record(string kind, Rect r, string text, Texture image, GUIStyle style, bool on = false)
        {
            var c = new Control { kind = kind, rect = Place(r), text = text, image = image != null ? image.name : null, style = Name(style), on = on };
            Controls.Add(c);
            return c;
        }
        static bool Clicked(Rect screenRect)
        {
            if (clickUsed || Event.current.type != EventType.MouseUp || !screenRect.Contains(Event.current.mousePosition) || !screenRect.Contains(Input.pressedAt)) return false;
            return clickUsed = true;
        }

        /// <summary>
        /// Only offsets later controls; Unity also clips them to the group, so controls outside it
        /// are still recorded here.
        /// </summary>
        public static void BeginGroup(Rect r) { groups.Push(Offset + new Vector2(r.x, r.y)); }
        public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }

        public static void DrawTexture(Rect r, Texture image) { Record("texture", r, null, image, null); }
        /// <summary>
        /// The scale mode here, and the texture coordinates below, are ignored: the full rect is
        /// recorded, whatever part of the image Unity would show.
        /// </summary>
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { Record("texture", r, null, image, null); }
        public static void DrawTextureWithTexCoords(Rect r, Texture image, Rect uv) { Record("texture", r, null, image, null); }
        public static void Label(Rect r, string text) { Record("label", r, text, null, skin.label); }
        public static void Label(Rect r, string text, GUIStyle style) { Record("label", r, text, null, style); }
        public static bool Button(Rect r, string text) { return Button(r, text, skin.button); }
        public static bool Button(Rect r, Texture image) { return Clicked(Record("button", r, null, image, skin.button).rect); }
        public static bool Button(Rect r, string text, GUIStyle style) { return Clicked(Record("button", r, text, null, style).rect); }
        public static bool Toggle(Rect r, bool value, string text) { return Toggle(r, value, text, skin.toggle); }
        public static bool Toggle(Rect r, bool value, string text, GUIStyle style)
        {
            Control c = Record("toggle", r, text, null, style, value);
            return Clicked(c.rect) ? !value : value;
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector2 mouse, lastMouse;
        internal static Vector2 pressedAt;
        static bool held, wasHeld;
        static readonly HashSet<string> keys = new HashSet<string>();
        static Vector2[] touchPositions = new Vector2[0], lastTouches = new Vector2[0];
        static Touch[] touches = new Touch[0];

        // Set by the host before a frame: the mouse in GUI pixels from the top-left, whether the button is held, keys down, touches held.
        public static void HostSetMouse(float x, float y, bool buttonHeld) { mouse = new Vector2(x, y); held = buttonHeld; }
        public static void HostPressKey(string name) { keys.Add(name.ToLowerInvariant()); }
        public static void HostSetTouches(params Vector2[] guiPositions) { touchPositions = guiPositions; }

        internal static void Reset() { mouse = lastMouse = Vector2.zero; held = wasHeld = false; keys.Clear(); touchPositions = lastTouches = new Vector2[0]; touches = new Touch[0]; Physics.Reset(); }

        internal static void BeginFrame()
        {
            // As on a phone, the first touch is also the mouse: held where it is, released where it was lifted.
            if (touchPositions.Length > 0) { mouse = touchPositions[0]; held = true; } else if (lastTouches.Length > 0) held = false;
            var list = new List<Touch>();
            for (int i = 0; i < touchPositions.Length; i++)
            {
                Vector2 p = ToScreen(touchPositions[i]);
                // Touches pair with last frame's by array position, so lifting an earlier finger
                // shifts later ones; Unity follows each finger by its id.
                bool isNew = i >= lastTouches.Length;
                Vector2 delta = isNew ? Vector2.zero : p - ToScreen(lastTouches[i]);
                list.Add(new Touch { position = p, phase = isNew ? TouchPhase.Began : delta.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary });
            }
            for (int i = touchPositions.Length; i < lastTouches.Length; i++) list.Add(new Touch { position = ToScreen(lastTouches[i]), phase = TouchPhase.Ended });
            touches = list.ToArray();
            lastTouches = touchPositions;
            // One event a frame: Unity calls OnGUI once for each event plus layout and repaint,
            // while here a press, release or drag replaces the repaint.
            EventType type = held && !wasHeld ? EventType.MouseDown : !held && wasHeld ? EventType.MouseUp : held && mouse != lastMouse ? EventType.MouseDrag : EventType.Repaint;
            Event.current = new Event { type = type, mousePosition = mouse };
            if (type == EventType.MouseDown) pressedAt = mouse;
        }
        internal static void EndFrame() { wasHeld = held; lastMouse = mouse; keys.Clear(); }
        static Vector2 ToScreen(Vector2 gui) { return new Vector2(gui.x, Screen.height - gui.y); }

        public static Vector3 mousePosition { get { return ToScreen(mouse); } }
        /// <summary>
        /// Only button 0 is ever held here; Unity also reports the other buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetKeyDown(string name) { return keys.Contains(name.ToLowerInvariant()); }
        /// <summary>
        /// Axes other than Mouse X give 0 here; Unity reads them, such as Horizontal or Mouse Y,
        /// from its input settings.
        /// </summary>
        public static float GetAxis(string axis) { return axis == "Mouse X" ? (mouse.x - lastMouse.x) * .1f : 0; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }
}
