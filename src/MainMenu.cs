/*
 * Runs the main menu as a small state machine. OnGUI draws a centered area whose contents depend
 * on state, and the Options, How to Play and Credits sub-menus signal exit by returning false,
 * which sends state back to MAIN. Start Game instantiates the lobby prefab and switches to LOBBY,
 * where this component draws nothing and leaves the screen to GameLobby. GameLobby's Back button
 * calls ReturnToMain, which restores MAIN and destroys the lobby object.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    public int mainRectWidth = 300;
    public int mainRectHeight = 150;

    public Texture2D logoTexture;
    public Texture2D spawnTex;
    public Texture2D captureTimerTex;
    public Texture2D sliderTex;

    public AudioClip menuClick;
    public AudioClip menuBackClick;

    public Camera mainCamera;
    public GameObject gameLobbyPrefab;

    //Initialize all possible instances of subsection menu scripts
    private OptionsMenu optionsMenu = new OptionsMenu();
    /// <summary>
    /// The sub-menus are created once with this component and reused, so their tab and scroll state
    /// survive leaving and re-entering them.
    /// </summary>
    private HowToPlay howtoplayMenu = new HowToPlay();
    private Credits creditsMenu = new Credits();

    enum MENU_STATE
    {
        MAIN = 0,
        QUIT_CONFIRM,
        OPTIONS,
        HOW_TO_PLAY,
        CREDITS,
        LOBBY,
        MENU_STATE_NUM
    };


    /// <summary>
    /// Starts as MAIN, the enum's zero value, because fields default to zero.
    /// </summary>
    private MENU_STATE state;
	
	// Use this for initialization
	void Start () {

        //Now that skins are loaded, don't reference them from stored values (load them as inited)
        creditsMenu.CreditsSkin = Resources.Load("GUISkins/CreditsSkin") as GUISkin;
        // HowToPlay receives its skin and textures here rather than loading them itself, so it
        // must not be drawn before Start runs.
        howtoplayMenu.HowToPlaySkin = Resources.Load("GUISkins/HowToPlaySkin") as GUISkin;

        //The how to play menu just uses the public references; we haven't done anything yet on loading these.
        howtoplayMenu.captureTimerTex = captureTimerTex;
        howtoplayMenu.spawnTex = spawnTex;
        howtoplayMenu.sliderTex = sliderTex;
	}

    void OnGUI()
    {
        // In LOBBY no area is opened at all, so the lobby's own centered area is the only menu on
        // screen.
        if (state != MENU_STATE.LOBBY)
        {
            GUI.skin = Resources.Load("GUISkins/MenuGUISkin") as GUISkin;
            GUILayout.BeginArea(new Rect(Screen.width / 2 - mainRectWidth / 2, Screen.height / 2 - mainRectHeight / 2, mainRectWidth, mainRectHeight));

            switch (state)
            {
                case MENU_STATE.MAIN:
                    DrawMainGUI();
                    break;
                case MENU_STATE.QUIT_CONFIRM:
                    DrawQuitConfirmGUI();
                    break;
                case MENU_STATE.OPTIONS:
                    // The sub-menus only report that Back was pressed; playing the back sound and
                    // changing state are done here.
                    if (optionsMenu.DrawOptionsMenuGUI() == false)
                    {
                        GetComponent<AudioSource>().PlayOneShot(menuBackClick);
                        state = MENU_STATE.MAIN;
                    }
                    break;
                case MENU_STATE.HOW_TO_PLAY:
                    if (howtoplayMenu.DrawHowToPlayGUI() == false) //if the menu is exited, return to main
                    {
                        GetComponent<AudioSource>().PlayOneShot(menuBackClick);
                        state = MENU_STATE.MAIN;
                    }
                    break;
                case MENU_STATE.CREDITS:
                    if (creditsMenu.DrawCreditsGUI() == false)
                    {
                        GetComponent<AudioSource>().PlayOneShot(menuBackClick);
                        state = MENU_STATE.MAIN;
                    }
                    break;
                default:
                    break;
            }
            GUILayout.EndArea();
        }
    }

    void DrawMainGUI()
    {
        GUILayout.Label(logoTexture, GUILayout.MaxHeight(200));

        if (GUILayout.Button("Start Game"))
        {
            state = MENU_STATE.LOBBY;
            GetComponent<AudioSource>().PlayOneShot(menuClick);
            // The new lobby object's Start creates a fresh GameData, so each Start Game press
            // begins setup from scratch.
            Instantiate(gameLobbyPrefab, transform.position, transform.rotation);
        }

        if (GUILayout.Button("How to Play"))
        {
            GetComponent<AudioSource>().PlayOneShot(menuClick);
            state = MENU_STATE.HOW_TO_PLAY;
        }

        if (GUILayout.Button("Options"))
        {
            GetComponent<AudioSource>().PlayOneShot(menuClick);
            state = MENU_STATE.OPTIONS;
        }

        if (GUILayout.Button("Credits"))
        {
            GetComponent<AudioSource>().PlayOneShot(menuClick);
            state = MENU_STATE.CREDITS;
        }

        if (GUILayout.Button("Exit"))
        {
            GetComponent<AudioSource>().PlayOneShot(menuBackClick);
            // Exit only opens the confirmation state; quitting happens on Yes.
            state = MENU_STATE.QUIT_CONFIRM;
        }
        GUILayout.Box("(c) 2013 Example Studio Corporation, All Rights Reserved.");

    }

    void DrawQuitConfirmGUI()
    {
        GUILayout.Label("Are you sure you want to quit?");
        if (GUILayout.Button("Yes"))
        {
            GetComponent<AudioSource>().PlayOneShot(menuClick);
            // Application.Quit closes a built player but does nothing inside the editor.
            Application.Quit();
        }

        if (GUILayout.Button("No"))
        {
            GetComponent<AudioSource>().PlayOneShot(menuBackClick);
            state = MENU_STATE.MAIN;
        }
    }
    void DrawHowToPlayGUI()
    {
        GUILayout.Label("Play the game!");
        if (GUILayout.Button("Back"))
        {
            GetComponent<AudioSource>().PlayOneShot(menuBackClick);
            state = MENU_STATE.MAIN;
        }
    }

    /// <summary>
    /// Called by GameLobby's Back button. The cast and .gameObject assume a GameLobby exists; if
    /// none is found, the call fails with a null reference.
    /// </summary>
    public void ReturnToMain()
    {
        GetComponent<AudioSource>().PlayOneShot(menuBackClick);
        state = MENU_STATE.MAIN;

        //get rid of any game lobby instance on our way back to main menu.
        Destroy(((GameLobby)FindObjectOfType(typeof(GameLobby))).gameObject);
    }
}
