// The engine's part that the stand-in cannot hold: every scene and prefab, built in code from plain
// objects. Art is blank placeholders: a blank texture, clip or material wherever a script reads one.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds every scene and prefab in code. Register must run after Engine.Reset, and each scene
/// method runs inside Engine's load, so the objects it makes belong to that scene.
/// </summary>
public static class Scenes
{
    /// <summary>Registers the prefabs the scripts load and the scenes in build order.</summary>
    public static void Register()
    {
        // Templates made here, outside any scene build, get keepOnLoad and survive every level
        // load, while those made inside a scene method (GameLobby, Bot) go with their scene. The
        // registry ignores case, so the prefabs and Prefabs prefixes both resolve.
        Resources.Register("Prefabs/GameData", Template("GameData", go => Add<GameData>(go)));
        Resources.Register("prefabs/HexagonRoom2", HexagonRoom());
        Resources.Register("prefabs/HexagonFlat", Template("HexagonFlat", go => Add<MeshRenderer>(go, r => r.material = new Material("Floor"))));
        Resources.Register("prefabs/CaptureTimer", Template("CaptureTimer", go =>
        {
            Add<MeshRenderer>(go, r => r.material = new Material("CaptureTimer"));
            Add<RoomData>(go);
        }));
        Resources.Register("Prefabs/HallwayZone", Template("HallwayZone", go =>
        {
            Add<HallwayZone>(go);
            Add<Light>(go, l => l.color = new Color(0.125f, 0, 0.125f));
        }));
        Resources.Register("Prefabs/BotExplosion", Template("BotExplosion", go =>
        {
            Add<ParticleSystem>(go, p => p.playOnAwake = true);
            Add<DieWhenDone>(go);
        }));
        Resources.Register("Prefabs/PlayerController", PlayerController());
        Resources.Register("Prefabs/RemoteFPSPlayer", RemoteFPSPlayer());

        // Registration order is the build order. LogoScreen is index 0, where the driver starts by
        // default, and the two test scenes share one builder, so they differ only in
        // loadedLevelName.
        Engine.RegisterScene("LogoScreen", LogoScreen);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("NetworkLobby", NetworkLobby);
        Engine.RegisterScene("SandboxTestScene", Match);
        Engine.RegisterScene("MorganTestScene", Match);
        Engine.RegisterScene("MapEditor", MapEditor);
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
        // The GameLobby template is made during the MainMenu build, so it is dropped with that
        // scene. The init runs after Add's placeholders, so these two references replace them.
        Add<MainMenu>(menu, m => { m.mainCamera = camera.GetComponent<Camera>(); m.gameLobbyPrefab = lobby; });
    }

    static void NetworkLobby()
    {
        GameObject lobby = Obj("NetworkLobby");
        Add<NetworkView>(lobby);
        Add<global::NetworkLobby>(lobby);
    }

    // The match: map, teams, bots, the player and the menus; LoadGameWhenConnected builds the rest.
    static void Match()
    {
        // Placing the camera 300 up and turning it 90 degrees about X makes it look straight down
        // on the map.
        Add<Camera>(Obj("Main Camera", position: new Vector3(0, 300, 0))).transform.rotation = Quaternion.Euler(90, 0, 0);
        GameObject roomSystemObj = Obj("RoomSystem");
        Add<AudioSource>(roomSystemObj);
        RoomSystem roomSystem = Add<RoomSystem>(roomSystemObj);
        MasterBotController botMaster = Add<MasterBotController>(Obj("MasterBotController"));
        // One bot template serves both teams, and it is made during the scene build, so it goes
        // with the match.
        GameObject bot = Bot();

        // global:: is needed here because otherwise the method Team, which has the same name as
        // the type, would be found first in this expression.
        BotTeamController teamA = Team("TeamA", global::Team.SIDE_A, bot, roomSystem, botMaster);
        BotTeamController teamB = Team("TeamB", global::Team.SIDE_B, bot, roomSystem, botMaster);
        // The teams point at each other, so both must exist before either link is set.
        teamA.enemyTeam_ = teamB;
        teamB.enemyTeam_ = teamA;
        roomSystem.teamA = teamA;
        roomSystem.teamB = teamB;

        GameObject state = Obj("GameStateController");
        Add<NetworkView>(state);
        Add<GameStateController>(state, g => { g.teamA = teamA; g.teamB = teamB; g.botMaster = botMaster; });
        Add<GameEvents>(Obj("GameEvents"));
        GameObject pause = Obj("PauseMenu");
        Add<AudioSource>(pause);
        Add<PauseMenu>(pause);
        GameObject loader = Obj("LoadGameWhenConnected");
        Add<NetworkView>(loader);
        Add<LoadGameWhenConnected>(loader, l =>
        {
            l.teamAController = teamA; l.teamBController = teamB;
            // The AI components come from the team objects, where Team added them.
            l.teamAControllerAI = teamA.GetComponent<SimpleAI_RTSPlayer>(); l.teamBControllerAI = teamB.GetComponent<SimpleAI_RTSPlayer>();
        });

        Add<MeshRenderer>(Obj("Ground", tag: "Plane", position: new Vector3(0, -5, 0)), r => r.material = new Material("Ground"));
        Add<MeshRenderer>(Obj("ObjectiveMarker", tag: "PlayerObjectiveMarker", position: new Vector3(0, 20, 0)), r => { r.material = new Material("ObjectiveMarker"); r.enabled = false; });
        GameObject progress = Obj("ProgressBar");
        foreach (string part in new[] { "Left", "Bar", "Top", "Right", "Bottom" }) Add<MeshRenderer>(Obj(part, progress.transform));
        Add<ProgressBar>(progress);
    }

    static BotTeamController Team(string name, Team team, GameObject bot, RoomSystem roomSystem, MasterBotController botMaster)
    {
        GameObject go = Obj(name);
        Add<AudioSource>(go);
        Add<Remote_RTSPlayer>(go);
        Add<SimpleAI_RTSPlayer>(go, ai =>
        {
            ai.friendlyTeam_ = team;
            // The enemy is always the other side: SIDE_A gives SIDE_B, and any other side gives
            // SIDE_A.
            ai.enemyTeam_ = team == global::Team.SIDE_A ? global::Team.SIDE_B : global::Team.SIDE_A;
            ai.roomSystem_ = roomSystem;
        });
        return Add<BotTeamController>(go, c =>
        {
            c.team_ = team;
            // Teams hold the template's Entity rather than the object itself. Team A bots use
            // TeamABot, and every other team uses TeamBBot.
            c.botPrefab_ = bot.GetComponent<Entity>();
            c.botController_ = botMaster;
            c.material_ = new Material(team == global::Team.SIDE_A ? "TeamABot" : "TeamBBot");
            c.flashMaterial_ = new Material("BotFlash");
        });
    }

    static GameObject Bot() => Template("Bot", go =>
    {
        Add<Entity>(go);
        Add<SimpleBot>(go);
        Add<AudioSource>(go);
        Add<SphereCollider>(go, c => c.radius = 4);
        Add<MeshRenderer>(Obj("BotBody", go.transform));
        GameObject beam = Obj("Beam", go.transform);
        Add<ParticleSystem>(beam);
        Add<ParticleBeam>(beam);
        Add<BotCombat>(go, b => b.weaponCharge_ = 1.5f);
    });

    // Room prefab: the room object (Room, selection, collider, light, selector) beside six hallways and six walls.
    static GameObject HexagonRoom() => Template("HexagonRoom2", go =>
    {
        GameObject room = Obj("Room", go.transform);
        GameObject selector = Obj("Selector", room.transform, position: new Vector3(0, 1, 0));
        Add<Light>(Obj("RoomLight", room.transform, position: new Vector3(0, 12, 0)));
        Add<SphereCollider>(room);
        // Room is added inside the NetworkView's init, so it comes after the NetworkView on the
        // object and is set as the observed component at once.
        Add<NetworkView>(room, v => v.observed = Add<Room>(room));
        Add<SelectOnClick_SelectorParent>(room, s => s.selector = selector);
        // The inverse of (0, -0.7071068, 0, 0.7071068) is a 90-degree turn about Y, the same as
        // Quaternion.Euler(0, 90, 0).
        Quaternion turn = Quaternion.Inverse(new Quaternion(0, -0.7071068f, 0, 0.7071068f));
        for (int i = 0; i < 6; i++)
        {
            // Starts at -90 degrees and steps back 60 each time, giving six evenly spaced sides.
            // For i = 0 the raw direction (0, 0, -1) turns to (-1, 0, 0), so HallwayA sits at
            // (-25, 0, 0) and WallA at (-16, 0, 0).
            float angle = -Mathf.PI / 2 - i * Mathf.PI / 3;
            Vector3 side = turn * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
            string letter = ((char)('A' + i)).ToString();
            Add<MeshRenderer>(Obj("Hallway" + letter, go.transform, position: side * 25));
            Add<MeshRenderer>(Obj("Wall" + letter, go.transform, position: side * 16));
        }
    });

    static GameObject PlayerController() => Template("PlayerController", go =>
    {
        GameObject fps = Obj("FPSController", go.transform);
        GameObject fpsCamera = Obj("FPS Camera", fps.transform);
        Add<Camera>(fpsCamera);
        Add<MouseLook>(fpsCamera, m => m.axes = MouseLook.RotationAxes.MouseY);
        GameObject minimap = Obj("Minimap Camera", fps.transform, position: new Vector3(0, 50, 0));
        Add<Camera>(minimap);
        Add<LockRotation>(minimap, l => l.lockPos = new Vector3(90, 0, 0));
        // Bullet is its own root, not a child of PlayerController, and it is made at Register
        // time, so it outlives level loads. Clone maps only references inside the cloned tree, so
        // every PlayerController clone's FireBullet keeps pointing at this one template.
        GameObject bullet = Template("Bullet", b => { Add<MeshRenderer>(b); Add<BulletLogic>(b); });
        Add<AudioSource>(fps);
        Add<FPSPlayerStatus>(fps);
        Add<Entity>(fps);
        Add<PlayerFPSObjectives>(fps);
        // The minimap camera is inside the tree, so a clone's FPSControllerGUI gets the clone's
        // own minimap camera.
        Add<FPSControllerGUI>(fps, g => g.minimapCam = minimap.GetComponent<Camera>());
        Add<MouseLook>(fps, m => m.axes = MouseLook.RotationAxes.MouseX);
        Add<CharacterController>(fps, c => c.radius = 1);
        Add<CharacterMotor>(fps);
        Add<FPSInputController>(fps);
        Add<FireBullet>(fps, f => f.bullet = bullet);
        Add<SimpleAI_FPS>(fps, ai => ai.enabled = false);

        GameObject strategy = Obj("StrategyController", go.transform, position: new Vector3(0, 150, 0));
        strategy.transform.rotation = Quaternion.Euler(90, 0, 0);
        Add<Camera>(Obj("Strategy Camera", strategy.transform));
        Add<AudioSource>(strategy);
        Add<StrategyGameData>(strategy);
        Add<StrategyControllerGUI>(strategy);
        Add<CameraMove>(strategy);

        Add<AudioSource>(go);
        Add<ControllerSwap>(go, c => { c.FpsController = fps; c.StrategyController = strategy; });
    });

    static GameObject RemoteFPSPlayer() => Template("RemoteFPSPlayer", go =>
    {
        foreach (string body in new[] { "RedPlayer", "BluePlayer" }) Add<MeshRenderer>(Obj(body, go.transform), r => r.enabled = false);
        Add<SphereCollider>(Obj("Hitbox", go.transform), c => c.radius = 2);
        Add<AudioSource>(go);
        Add<FPSPlayerStatus>(go, p => p.remote = true);
        Add<Entity>(go);
        Add<SimpleAI_FPS>(go);
    });

    static void MapEditor()
    {
        GameObject camera = Obj("Main Camera", position: new Vector3(0, 300, 0));
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        Add<Camera>(camera);
        Add<MapEditorGUI>(camera);
    }

    // ---- Helpers ----

    static GameObject Obj(string name, Transform parent = null, string tag = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        // Without a parent the object is a root, where local and world position are the same. With
        // a parent, the position is relative to it.
        if (parent != null) go.transform.parent = parent;
        if (tag != null) go.tag = tag;
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Template(string name, Action<GameObject> build)
    {
        // The object is marked before build runs. Engine.SceneObjects skips template roots along
        // with all their children, so nothing that build hangs under go is found as part of the
        // scene.
        GameObject go = Engine.Template(new GameObject(name));
        build(go);
        return go;
    }

    /// <summary>Adds a component, fills its empty art fields with blank placeholders, then sets its fields.</summary>
    static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        // Only public instance fields are looked at, inherited ones included. The init runs after
        // this loop, so any value it sets wins over a placeholder.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = f.GetValue(c);
            // A null field, or a Unity object that tests false, gets a placeholder, and types
            // Blank does not know are set to null. An existing AudioClip array keeps its length
            // and gets fresh clips named after the field, so a field sounds of length 3 gets
            // sounds0, sounds1 and sounds2.
            if (value == null || value is UnityEngine.Object o && !o) f.SetValue(c, Blank(f.FieldType, f.Name));
            else if (value is Array a && a.GetType().GetElementType() == typeof(AudioClip))
                for (int i = 0; i < a.Length; i++) a.SetValue(new AudioClip(f.Name + i), i);
        }
        init?.Invoke(c);
        return c;
    }

    static object Blank(Type type, string name)
    {
        // Texture and Texture2D fields both get a 64 by 64 Texture2D, and a null AudioClip[] gets
        // a one-clip array.
        if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(64, 64) { name = name };
        if (type == typeof(RenderTexture)) return new RenderTexture { name = name };
        if (type == typeof(AudioClip)) return new AudioClip(name);
        if (type == typeof(Material)) return new Material(name);
        if (type == typeof(AudioClip[])) return new[] { new AudioClip(name) };
        return null;
    }
}
