/*
 * Runs the game-setup screen. Start throws away any existing GameData object and spawns a fresh
 * one from a Resources prefab, and OnGUI then reads that object's fields every call to decide
 * which step to draw. The steps form a chain: mode first, then for single player the map,
 * difficulty, team and role, and finally a start button. Each step's buttons fill one field, and
 * its Back button clears the field before it so the earlier step reappears. Multiplayer stops
 * after the host/join choice and loads the NetworkLobby scene. Clicks play one-shot clips through
 * the AudioSource on this object.
 */
using UnityEngine;

public class GameLobby : MonoBehaviour {

    /// <summary>
    /// The shared settings object whose fields select the current setup step; it is assigned in
    /// Start, so OnGUI relies on Start having already run.
    /// </summary>
    GameData gameData;

    public AudioClip map1Anthem;
    public AudioClip map2Anthem;
    public AudioClip map3Anthem;

    public AudioClip easyAnthem;
    public AudioClip mediumAnthem;
    public AudioClip hardAnthem;

    public AudioClip teamAAnthem;
    public AudioClip teamBAnthem;

    public AudioClip stratAnthem;
    public AudioClip fpsAnthem;

    public AudioClip menuClick;
    public AudioClip menuClickBack;

    public Texture2D map1Tex;
    public Texture2D map2Tex;
    public Texture2D map3Tex;

    public Texture2D singlePlayerTex;
    public Texture2D multiPlayerTex;

    public Texture2D easyTex;
    public Texture2D mediumTex;
    public Texture2D hardTex;

    public Texture2D strategyRoleTex;
    public Texture2D FPSRoleTex;

    public Texture2D teamATex;
    public Texture2D teamBTex;

    public Texture2D netHostTex;
    public Texture2D netJoinTex;

    public Texture2D startGameTex;

    /// <summary>
    /// Pixel size of the centered GUI area; for example, 400x400 on a 1920x1080 screen puts the
    /// area's corner at (760, 340).
    /// </summary>
    public int mainRectWidth = 400;
    public int mainRectHeight = 400;
    public float mapThumbSize = 128;

    // Use this for initialization
    void Start () {

        // Destroying a leftover GameData makes every visit start from default settings rather than
        // from a previous session's choices.
        gameData = FindObjectOfType(typeof(GameData)) as GameData;
        if (gameData)
        {
            Destroy(gameData.gameObject);
            // Destroy only takes effect at the end of the frame, so the reference is cleared by
            // hand to make the next check create a replacement now.
            gameData = null;
        }

        if (gameData == null)
        {
            // GetComponent on the result assumes the loaded prefab carries a GameData component;
            // otherwise gameData stays null and OnGUI fails.
            GameObject newGameDataGO = Instantiate(Resources.Load("Prefabs/GameData"), transform.position, transform.rotation) as GameObject;
            gameData = newGameDataGO.GetComponent<GameData>();
        }

        // The single-player chain shows map selection while map equals string.Empty, so this makes
        // the map picker the first single-player step.
        gameData.map = string.Empty;

	}

    void OnGUI()
    {
        // The skin is fetched from Resources on every OnGUI call, and Unity makes several such
        // calls per frame, one for layout and one for repaint.
        GUI.skin = Resources.Load("GUISkins/MenuGUISkin") as GUISkin;
        GUILayout.BeginArea(new Rect(Screen.width / 2 - mainRectWidth / 2, Screen.height / 2 - mainRectHeight / 2, mainRectWidth, mainRectHeight));
        GUILayout.Box("Game Setup");

        // Exactly one branch runs per call, chosen by the current mode; Back buttons move between
        // branches by resetting fields rather than keeping a separate state.
        if (gameData.mode == GameData.GAME_MODE.NO_MODE)
        {
            GUILayout.BeginHorizontal();
                //switch to single-player
                if (GUILayout.Button(new GUIContent(singlePlayerTex, "Single Player"), GUILayout.MaxWidth(195), GUILayout.MaxHeight(195)))
                {
                    gameData.mode = GameData.GAME_MODE.SINGLE_PLAYER;
                    GetComponent<AudioSource>().PlayOneShot(menuClick);
                }

                //switch to multiplayer
                if (GUILayout.Button(new GUIContent(multiPlayerTex, "Multi Player"), GUILayout.MaxWidth(195), GUILayout.MaxHeight(195)))
                {
                    gameData.mode = GameData.GAME_MODE.MULTI_PLAYER;
                    GetComponent<AudioSource>().PlayOneShot(menuClick);
                }
            GUILayout.EndHorizontal();
            // Back at the mode step hands control to MainMenu, whose ReturnToMain plays the back
            // click and destroys this lobby's object. FindObjectOfType assumes a MainMenu exists.
            if (GUILayout.Button ("Back"))
            {
                MainMenu mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;
                mainMenu.ReturnToMain();
            }
        }

        else if (gameData.mode == GameData.GAME_MODE.MULTI_PLAYER)
        {
            // Once host or join is chosen the scene changes, so this choice is only drawn while
            // the field is still UNINITIALIZED.
            if (gameData.host == GameData.HOSTING_CHOICE.UNINITIALIZED)
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button(new GUIContent(netHostTex, "Host"), GUILayout.MaxWidth(195), GUILayout.MaxHeight(195)))
                {
                    gameData.host = GameData.HOSTING_CHOICE.HOST;
                    GetComponent<AudioSource>().PlayOneShot(menuClick);
                    Application.LoadLevel("NetworkLobby");  //load into network lobby
                }

                if (GUILayout.Button(new GUIContent(netJoinTex, "Join"), GUILayout.MaxWidth(195), GUILayout.MaxHeight(195)))
                {
                    gameData.host = GameData.HOSTING_CHOICE.JOIN;
                    GetComponent<AudioSource>().PlayOneShot(menuClick);
                    Application.LoadLevel("NetworkLobby");  //load into network lobby
                }
                GUILayout.EndHorizontal();

                if (GUILayout.Button("Back"))
                {
                    gameData.mode = GameData.GAME_MODE.NO_MODE;
                    GetComponent<AudioSource>().PlayOneShot(menuClickBack);
                }
            }
        }
        else if (gameData.mode == GameData.GAME_MODE.SINGLE_PLAYER)
        {
            //select map first
            if (gameData.map == string.Empty)
            {
                DrawMapSelect();
            }

            //select single-player mode difficulty second
            else if (gameData.difficulty == GameData.GAME_DIFFICULTY.NO_DIFFICULTY)
            {
                DrawDifficultySelect();
            }

            //select team third
            else if (gameData.playerTeam == Team.NO_TEAM)
            {
                DrawTeamSelect();
            }

            //fourth, select starting role
            else if (gameData.playerRole == GameData.PLAYER_ROLE.ROLE_NONE)
            {
                DrawRoleSelect();
            }

            //draw a start button, too, now that role is selected
            else
            {
                // This is reached only when map, difficulty, team and role are all set.
                if (GUILayout.Button(new GUIContent(startGameTex, "Start Game"), GUILayout.MaxWidth(400), GUILayout.MaxHeight(195)))
                {
                    Application.LoadLevel("SandboxTestScene");         //start the game
                }

                if (GUILayout.Button("Back"))
                {
                    gameData.playerRole = GameData.PLAYER_ROLE.ROLE_NONE;      //select a diff role; revert to role select
                    GetComponent<AudioSource>().PlayOneShot(menuClickBack);
                }
            }
        }

        // GUI.tooltip holds the second GUIContent string of whichever button the pointer is over,
        // such as "Join Team A", and is shown beneath the buttons.
        GUILayout.Label(GUI.tooltip);

        GUILayout.EndArea();
    }

    /// <summary>
    /// Stores a map identifier in gameData.map. PlayOneShot lets the map's anthem and the click
    /// overlap instead of one cutting off the other.
    /// </summary>
    void DrawMapSelect()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(new GUIContent(map1Tex, "Play on Chokepoint Arena"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(195)))
        {
            gameData.map = "DefaultMap";
            GetComponent<AudioSource>().PlayOneShot(map1Anthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
        }
        if (GUILayout.Button(new GUIContent(map2Tex, "Play on Cross-over Arena"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(195)))
        {
            gameData.map = "DefaultMap2";
            GetComponent<AudioSource>().PlayOneShot(map2Anthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
        }
        if (GUILayout.Button(new GUIContent(map3Tex, "Play on Doomspace Arena"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(195)))
        {
            gameData.map = "DefaultMap3";
            GetComponent<AudioSource>().PlayOneShot(map3Anthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
        }
        GUILayout.EndHorizontal();

        // Back from map selection returns to the mode step; map is still empty, so re-entering
        // single player starts here again.
        if (GUILayout.Button("Back"))
        {
            gameData.mode = GameData.GAME_MODE.NO_MODE;
            GetComponent<AudioSource>().PlayOneShot(menuClickBack);
        }
    }


    /// <summary>
    /// Sets the difficulty. Back clears the map, so the chain falls back to map selection.
    /// </summary>
    void DrawDifficultySelect()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(new GUIContent(easyTex, "Easy Difficulty"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(195)))
        {
            gameData.difficulty = GameData.GAME_DIFFICULTY.EASY;
            GetComponent<AudioSource>().PlayOneShot(easyAnthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
        }
        if (GUILayout.Button(new GUIContent(mediumTex, "Medium Difficulty"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(195)))
        {
            gameData.difficulty = GameData.GAME_DIFFICULTY.MEDIUM;
            GetComponent<AudioSource>().PlayOneShot(mediumAnthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
        }
        if (GUILayout.Button(new GUIContent(hardTex, "Hard Difficulty"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(195)))
        {
            gameData.difficulty = GameData.GAME_DIFFICULTY.HARD;
            GetComponent<AudioSource>().PlayOneShot(hardAnthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
        }
        GUILayout.EndHorizontal();

        if (GUILayout.Button("Back"))
        {
            gameData.map = string.Empty;
            GetComponent<AudioSource>().PlayOneShot(menuClickBack);
        }
    }

    /// <summary>
    /// Sets the player's side. Back clears difficulty, which reopens the difficulty picker while
    /// the map choice is kept.
    /// </summary>
    void DrawTeamSelect()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(new GUIContent(teamATex, "Join Team A"), GUILayout.MaxWidth(195), GUILayout.MaxHeight(195)))
        {
            gameData.playerTeam = Team.SIDE_A;
            GetComponent<AudioSource>().PlayOneShot(teamAAnthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
        }

        if (GUILayout.Button(new GUIContent(teamBTex, "Join Team B"), GUILayout.MaxWidth(195), GUILayout.MaxHeight(195)))
        {
            gameData.playerTeam = Team.SIDE_B;
            GetComponent<AudioSource>().PlayOneShot(teamBAnthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
        }
        GUILayout.EndHorizontal();

        if (GUILayout.Button("Back"))
        {
            gameData.difficulty = GameData.GAME_DIFFICULTY.NO_DIFFICULTY;
            GetComponent<AudioSource>().PlayOneShot(menuClickBack);
        }
    }

    /// <summary>
    /// Sets the starting role and raises the matching friendlyRTSexists or friendlyFPSexists flag
    /// on gameData. Back clears only the team.
    /// </summary>
    void DrawRoleSelect()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(new GUIContent(strategyRoleTex, "Play as General (RTS Role)"), GUILayout.MaxWidth(195), GUILayout.MaxHeight(195)))
        {
            gameData.playerRole = GameData.PLAYER_ROLE.ROLE_STRATEGY;
            GetComponent<AudioSource>().PlayOneShot(stratAnthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
            gameData.friendlyRTSexists = true;
        }


        if (GUILayout.Button(new GUIContent(FPSRoleTex, "Play as Centurion (FPS Role)"), GUILayout.MaxWidth(195), GUILayout.MaxHeight(195)))
        {
            gameData.playerRole = GameData.PLAYER_ROLE.ROLE_FPS;
            GetComponent<AudioSource>().PlayOneShot(fpsAnthem);
            GetComponent<AudioSource>().PlayOneShot(menuClick);
            gameData.friendlyFPSexists = true;
        }
        GUILayout.EndHorizontal();

        if (GUILayout.Button("Back"))
        {
            gameData.playerTeam = Team.NO_TEAM;  //select a diff team; revert to team select
            GetComponent<AudioSource>().PlayOneShot(menuClickBack);
        }

    }

}
