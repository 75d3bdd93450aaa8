// Engine stand-in: time, input, screen, application, resources, debug output and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    /// <summary>Buttons, axes and keys, set by the runner.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();
        static readonly HashSet<string> pressed = new HashSet<string>();
        static readonly HashSet<string> releasing = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>The button is down for the next frame only, and up the frame after.</summary>
        public static void Press(string button) => pressed.Add(button);
        public static void Hold(string button) { held.Add(button); down.Add(button); }
        public static void Release(string button) { held.Remove(button); releasing.Add(button); }
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); releasing.Clear(); axes.Clear(); }
        internal static void BeginFrame()
        {
            foreach (string b in releasing) up.Add(b);
            releasing.Clear();
            foreach (string b in pressed) { down.Add(b); held.Add(b); releasing.Add(b); }
            pressed.Clear();
        }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (string b in releasing) held.Remove(b);
        }

        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetButtonUp(string name) => up.Contains(name);
        public static bool GetButton(string name) => held.Contains(name);
        /// <summary>
        /// Keys and buttons share one set in this stub, unlike Unity, where key names and Input
        /// Manager button names are separate.
        /// </summary>
        public static bool GetKeyDown(string name) => down.Contains(name);
        /// <summary>
        /// An axis that was never set reads 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static bool fullScreen;
        public static bool lockCursor;
        /// <summary>
        /// A fixed list of four, unlike Unity, which reports the display's supported modes.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 },
        };
        /// <summary>
        /// The new size applies at once here, while Unity applies a resolution switch when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        public static void LoadLevel(int index) => Engine.pendingLevel = index;
        public static int loadedLevel => Engine.loadedLevel;
        public static string loadedLevelName => Engine.loadedLevelName;
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>The build folder, holding Resources/Maps.</summary>
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        static string userPath;
        /// <summary>A writable user folder; tests may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (userPath == null)
                {
                    userPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "HexRooms");
                    Directory.CreateDirectory(userPath);
                }
                return userPath;
            }
            set => userPath = value;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Registers a prefab or asset under its path (the runner does this).</summary>
        public static void Register(string path, Object asset) => registry[path] = asset;
        public static Object Load(string path) => registry.TryGetValue(path, out Object o) ? o : null;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
        public static void LogWarning(object message) => Engine.Log("Warning: " + message);
        public static void LogError(object message) => Engine.Log("Error: " + message);
    }

    [AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
