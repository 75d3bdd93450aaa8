// The engine's part that the stand-in cannot hold: every scene and prefab, built in code from plain
// objects. Art is blank placeholders: a blank texture, clip or material wherever a script reads one.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    /// <summary>Registers the prefabs the scripts load and the scenes in build order.</summary>
    public static void Register()
    {
        Resources.Register("Prefabs/GameData", Template("GameData", go => Add<GameData>(go)));

        Engine.RegisterScene("LogoScreen", LogoScreen);
        Engine.RegisterScene("MainMenu", MainMenu);
    }

    static void LogoScreen()
    {
        Add<LogoScreen>(Obj("Logo"));
        Add<PersistentData>(Obj("PersistentData", tag: "PersistentData"));
    }

    static void MainMenu()
    {
        GameObject camera = Obj("Main Camera");
        Add<Camera>(camera);
        GameObject lobby = Template("GameLobby", go => { Add<GameLobby>(go); Add<AudioSource>(go); });
        GameObject menu = Obj("MainMenu");
        Add<AudioSource>(menu);
        Add<MainMenu>(menu, m => { m.mainCamera = camera.GetComponent<Camera>(); m.gameLobbyPrefab = lobby; });
    }

    // ---- Helpers ----

    static GameObject Obj(string name, Transform parent = null, string tag = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        if (tag != null) go.tag = tag;
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Template(string name, Action<GameObject> build)
    {
        GameObject go = Engine.Template(new GameObject(name));
        build(go);
        return go;
    }

    /// <summary>Adds a component, fills its empty art fields with blank placeholders, then sets its fields.</summary>
    static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = f.GetValue(c);
            if (value == null || value is UnityEngine.Object o && !o) f.SetValue(c, Blank(f.FieldType, f.Name));
            else if (value is Array a && a.GetType().GetElementType() == typeof(AudioClip))
                for (int i = 0; i < a.Length; i++) a.SetValue(new AudioClip(f.Name + i), i);
        }
        init?.Invoke(c);
        return c;
    }

    static object Blank(Type type, string name)
    {
        if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(64, 64) { name = name };
        if (type == typeof(RenderTexture)) return new RenderTexture { name = name };
        if (type == typeof(AudioClip)) return new AudioClip(name);
        if (type == typeof(Material)) return new Material(name);
        if (type == typeof(AudioClip[])) return new[] { new AudioClip(name) };
        return null;
    }
}
