// Engine stand-in: the small driving part the runner needs — scenes, the frame loop, the script
// lifecycle, messages found by name, Instantiate's cloning and the end-of-frame destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool loading;

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static object pendingLevel;
        internal static int loadedLevel;
        internal static string loadedLevelName = "";

        /// <summary>Where Debug lines go; the runner prints them.</summary>
        public static Action<string> Log = Console.WriteLine;
        /// <summary>Set when the game calls Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>Frames run so far.</summary>
        public static int FrameCount;
        public const float FrameTime = 1f / 30f;

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        public static IReadOnlyList<string> SceneNames => scenes.Select(s => s.name).ToList();

        /// <summary>Drops every object, scene and setting, for a fresh start.</summary>
        public static void Reset()
        {
            roots.Clear(); behaviours.Clear(); destroyQueue.Clear(); scenes.Clear();
            Resources.registry.Clear();
            pendingLevel = null; loadedLevel = 0; loadedLevelName = ""; QuitRequested = false; FrameCount = 0;
            Time.timeScale = 1; Time.time = 0; Time.deltaTime = 0;
            Input.Reset(); GUI.ResetState(); AudioListener.volume = 1; AudioListener.pause = false;
            Screen.fullScreen = false; Screen.lockCursor = false; Screen.width = 1280; Screen.height = 720;
            Network.Shutdown();
        }

        /// <summary>Builds the scene at once (used for the first scene).</summary>
        public static void LoadNow(object level)
        {
            pendingLevel = level;
            DoLoad();
        }

        /// <summary>Makes a prefab template: an object outside the scene that never updates and is never found.
        /// One made while a scene is built goes with that scene.</summary>
        public static GameObject Template(GameObject go)
        {
            go.template = true;
            go.keepOnLoad = !loading;
            return go;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            IEnumerable<GameObject> Walk(GameObject g) =>
                new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Walk(c.gameObject)));
            return roots.Where(r => !r.template).ToList().SelectMany(Walk);
        }

        internal static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.gameObject.activeInHierarchy;

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake", null);
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (GameObject g in new[] { go }.Concat(go.transform.GetComponentsInChildren<Transform>().Select(t => t.gameObject)).ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (c is MonoBehaviour mb) Awake(mb);
                    else if (!c.awakeDone) { c.awakeDone = true; c.EngineAwake(); }
                }
            }
        }

        /// <summary>One frame: starts, updates, late updates, GUI passes, destroys and level loads.</summary>
        public static void Frame()
        {
            FrameCount++;
            // Every frame lasts a fixed 1/30 second scaled by timeScale, unlike Unity, where
            // deltaTime is the measured time since the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            Network.Poll();
            bool pending = true;
            while (pending)
            {
                pending = false;
                foreach (MonoBehaviour mb in behaviours.ToList())
                    if (!mb.started && mb.enabled && Live(mb))
                    {
                        mb.started = true;
                        pending = true;
                        Send(mb, "Start", null);
                    }
            }
            // This loop never sends FixedUpdate, unlike Unity, which calls it on its fixed
            // timestep before Update.
            Call("Update");
            Call("LateUpdate");
            GUI.RunPasses();
            EndOfFrame();
            Input.EndFrame();
        }

        internal static void Call(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && mb.enabled && Live(mb)) Send(mb, method, null);
        }

        /// <summary>Sends a message to every live behaviour (network events and the like).</summary>
        internal static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (Live(mb)) Send(mb, method, args);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a method by name, with or without its parameters; a script's exception is logged.</summary>
        internal static bool Send(object target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] call = ps.Select((p, i) => args != null && i < args.Length ? args[i] : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            try { m.Invoke(target, call); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            string frame = e.StackTrace?.Split('\n').Select(l => l.Trim())
                .FirstOrDefault(l => !l.StartsWith("at System.") && !l.StartsWith("at Interop.") && !l.StartsWith("at Microsoft."));
            Debug.LogError(e.GetType().Name + ": " + e.Message + (frame != null ? "\n  " + frame : ""));
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> queue = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            if (pendingLevel != null) DoLoad();
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent when an object or component is destroyed here,
        /// unlike Unity, which sends both.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components) { c.destroyed = true; if (c is MonoBehaviour mb) behaviours.Remove(mb); }
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
        }

        static void DoLoad()
        {
            object level = pendingLevel;
            pendingLevel = null;
            int index = level is int i ? i : scenes.FindIndex(s => s.name == (string)level);
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in roots.ToList())
                if (!root.keepOnLoad) DestroyNow(root);
            Network.OnLevelLoad();
            loadedLevel = index;
            loadedLevelName = scenes[index].name;
            loading = true;
            try { scenes[index].build(); }
            finally { loading = false; }
            foreach (GameObject root in roots.ToList()) AwakeHierarchy(root);
        }

        // ---- Instantiate ----

        internal static GameObject Clone(GameObject source, bool place, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            bool wasLoading = loading;
            loading = true;
            try
            {
                clone = CloneTree(source, null, map);
                clone.name = source.name + "(Clone)";
                if (place) { clone.transform.localPosition = position; clone.transform.localRotation = rotation; }
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            finally { loading = wasLoading; }
            AwakeHierarchy(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, activeFlag = source.activeFlag };
            if (parent != null) go.transform.parent = parent;
            map[source] = go;
            map[source.transform] = go.transform;
            Transform t = go.transform, s = source.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            foreach (Component c in source.components.Skip(1)) map[c] = go.AddComponentOfType(c.GetType());
            foreach (Transform child in s.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool ownEngineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(MonoBehaviour) || f.IsInitOnly) continue;
                    // Private fields marked SerializeField are never copied by this stub's
                    // Instantiate, unlike Unity, which copies them.
                    if (!ownEngineType && (!f.IsPublic || f.IsNotSerialized || !Serializable(f.FieldType))) continue;
                    if (engineType && t == typeof(Transform)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Among non-primitive value types only engine-assembly structs count, so user structs
            // and [Serializable] classes are not copied and a clone keeps its own values for them,
            // unlike Unity, which copies both.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Assembly == typeof(Engine).Assembly);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
                default: return value;
            }
        }
    }
}
