// Engine stand-in: immediate-mode GUI as text. Every GUI/GUILayout call of a GUI pass adds a numbered
// line to the pass's screen; a control the runner names acts in the next pass as if clicked or set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";
        public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
    }

    public class GUILayoutOption { }

    public class GUIStyle
    {
        public int fontSize;
        public bool wordWrap;
        /// <summary>
        /// A style name gives a new default style in this stub, unlike Unity, which looks the name
        /// up in the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string styleName) => new GUIStyle();
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle(), button = new GUIStyle();
    }

    public enum EventType { MouseDown, MouseUp, KeyDown, KeyUp, Repaint, Layout }

    public class Event
    {
        public EventType type = EventType.Repaint;
        public char character;
        public static Event current { get; internal set; } = new Event();
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin skinValue;
        static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
        /// <summary>Set to null, the default skin is used.</summary>
        public static GUISkin skin { get => skinValue ?? defaultSkin; set => skinValue = value; }
        public static string tooltip = "";
        public static Color contentColor = Color.white;

        // ---- The text screen ----
        static List<string> screen = new List<string>();
        // A control is known by its kind and text and how many alike come before it, so it is
        // found again when lines above it come or go.
        static List<string> keys = new List<string>(), lastKeys = new List<string>();
        static string pendingControl;
        static bool drawing;
        static int pendingNumber = -1, hover = -1;
        static string pendingValue;
        static char? pendingKey;
        /// <summary>The lines of the last drawing pass.</summary>
        public static IReadOnlyList<string> LastScreen { get; private set; } = new List<string>();
        /// <summary>Line numbers of the last drawing pass that are text fields.</summary>
        public static IReadOnlyList<int> LastTextFields { get; private set; } = new List<int>();
        static List<int> textFields = new List<int>();

        /// <summary>Makes control N of the last screen act in the next pass: clicked, or set to the value.</summary>
        public static void Act(int number, string value = null)
        {
            pendingNumber = number;
            pendingControl = number <= lastKeys.Count ? lastKeys[number - 1] : null;
            pendingValue = value;
            hover = number;
        }
        /// <summary>Types text into the text field N in the next pass, then sends the key as a KeyDown event.</summary>
        public static void Type(int field, string text, char key) { Act(field, text); pendingKey = key; }
        public static bool ActionPending => pendingNumber >= 0 || pendingKey != null;

        internal static void ResetState()
        {
            skinValue = null; tooltip = ""; contentColor = Color.white; pendingNumber = hover = -1; pendingKey = null;
            LastScreen = new List<string>(); LastTextFields = new List<int>();
        }

        internal static void RunPasses()
        {
            bool keyPass = pendingKey != null && pendingNumber < 0;
            if (keyPass)
            {
                Event.current = new Event { type = EventType.KeyDown, character = pendingKey.Value };
                Pass(false);
                pendingKey = null;
            }
            Event.current = new Event { type = EventType.Repaint };
            Pass(true);
            pendingNumber = -1;
        }

        static void Pass(bool record)
        {
            screen = new List<string>();
            keys = new List<string>();
            textFields = new List<int>();
            tooltip = "";
            skinValue = null;
            contentColor = Color.white;
            drawing = record;
            Engine.Call("OnGUI");
            if (record) { LastScreen = screen; LastTextFields = textFields; lastKeys = keys; }
        }

        internal static int Record(string kind, string text, string value = null, string tip = null, Texture image = null)
        {
            int n = screen.Count + 1;
            string line = $"{n,3} {kind}";
            if (!string.IsNullOrEmpty(text) || image == null) line += " \"" + (text ?? "").Replace("\n", " | ") + "\"";
            if (image != null) line += " [" + image.name + "]";
            if (!string.IsNullOrEmpty(tip)) line += " tip \"" + tip + "\"";
            string key = line.Substring(line.IndexOf(' ', 3) + 1);
            keys.Add(key + "#" + keys.Count(k => k.StartsWith(key + "#")));
            if (value != null) line += " = " + value;
            if (contentColor != Color.white) line += " color " + contentColor;
            screen.Add(line);
            if (n == hover && !string.IsNullOrEmpty(tip)) tooltip = tip;
            return n;
        }

        static bool Acted(int n, out string value)
        {
            value = pendingValue;
            if (!drawing || pendingNumber < 0 || keys[n - 1] != pendingControl) return false;
            pendingNumber = -1;
            return true;
        }

        internal static bool DoButton(string text, string tip, Texture image, string where = null) => Acted(Record("Button", text, where, tip, image), out _);
        internal static bool DoToggle(bool value, string text)
        {
            int n = Record("Toggle", text, value ? "on" : "off");
            if (!Acted(n, out string v)) return value;
            return v == null ? !value : v == "on" || v == "true" || v == "1";
        }
        internal static string DoTextField(string text)
        {
            int n = Record("TextField", "", "\"" + text + "\"");
            textFields.Add(n);
            return Acted(n, out string v) && v != null ? v : text;
        }
        internal static float DoSlider(float value, float min, float max)
        {
            int n = Record("Slider", "", value.ToString("F1", CultureInfo.InvariantCulture) + " (" + min + ".." + max + ")");
            return Acted(n, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? Mathf.Clamp(f, min, max) : value;
        }
        internal static int DoToolbar(int selected, string[] texts)
        {
            int result = selected;
            for (int i = 0; i < texts.Length; i++)
                if (Acted(Record("Tab", texts[i], i == selected ? "selected" : null), out _)) result = i;
            return result;
        }

        public static bool Button(Rect r, string text) => DoButton(text, null, null, "at " + r);
        public static void Box(Rect r, string text) => Record("Box", text);
        public static void Label(Rect r, Texture image) => Record("Label", null, null, null, image);
        public static void DrawTexture(Rect r, Texture image) => Record("Texture", null, r.ToString(), null, image);
        public static float HorizontalSlider(Rect r, float value, float min, float max) => DoSlider(value, min, max);
        /// <summary>
        /// This does nothing in the stub, unlike Unity, where dragging inside this area moves the
        /// window.
        /// </summary>
        public static void DragWindow(Rect r) { }
        /// <summary>
        /// This does nothing in the stub, unlike Unity, which gives the next control that name so
        /// focus can be set or read by it.
        /// </summary>
        public static void SetNextControlName(string name) { }
    }

    public static class GUILayout
    {
        static readonly GUILayoutOption option = new GUILayoutOption();
        /// <summary>
        /// Every sizing option here is the same shared object whatever value is passed, and the
        /// controls ignore it, unlike Unity, where each option carries its value and sizes the
        /// control.
        /// </summary>
        public static GUILayoutOption Width(float w) => option;
        public static GUILayoutOption Height(float h) => option;
        public static GUILayoutOption MaxWidth(float w) => option;
        public static GUILayoutOption MaxHeight(float h) => option;
        public static GUILayoutOption MinWidth(float w) => option;
        public static GUILayoutOption ExpandWidth(bool e) => option;
        public static GUILayoutOption ExpandHeight(bool e) => option;

        public static bool Button(string text, params GUILayoutOption[] o) => GUI.DoButton(text, null, null);
        public static bool Button(GUIContent c, params GUILayoutOption[] o) => GUI.DoButton(c.text, c.tooltip, c.image);
        public static void Box(string text, params GUILayoutOption[] o) => GUI.Record("Box", text);
        public static void Box(Texture image, params GUILayoutOption[] o) => GUI.Record("Box", null, null, null, image);
        public static void Label(string text, params GUILayoutOption[] o) => GUI.Record("Label", text);
        /// <summary>
        /// The style is ignored in this stub, unlike Unity, which draws the label with it.
        /// </summary>
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) => GUI.Record("Label", text);
        public static void Label(Texture image, params GUILayoutOption[] o) => GUI.Record("Label", null, null, null, image);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] o) => GUI.DoToggle(value, text);
        public static string TextField(string text, params GUILayoutOption[] o) => GUI.DoTextField(text);
        public static float HorizontalSlider(float value, float min, float max, params GUILayoutOption[] o) => GUI.DoSlider(value, min, max);
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] o) => GUI.DoToolbar(selected, texts);
        /// <summary>
        /// Here the window function runs at once, inside the caller's pass, and the rect comes back
        /// unchanged, unlike Unity, which calls window functions separately and sizes a layout
        /// window to fit its content.
        /// </summary>
        public static Rect Window(int id, Rect rect, GUI.WindowFunction func, string title, params GUILayoutOption[] o)
        {
            GUI.Record("Window", title);
            func(id);
            return rect;
        }

        // Layout calls only group.
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] o) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
        /// <summary>
        /// This always returns the position it was given, unlike Unity, where the user's scrolling
        /// changes it.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] o) => pos;
        public static void EndScrollView() { }
    }
}
