/*
 * Runs the in-game pause overlay as a small state machine. Update toggles pausing on the "Pause"
 * button, OnGUI picks one window from quitConfirm and state, and each window function changes
 * state in response to clicks. PauseGame and UnpauseGame share the time scale, cursor lock,
 * listener pause and the two MouseLook components, and UnpauseGame restores the cursor lock that
 * PauseGame saved. The options, how-to-play and credits screens are drawn by helper objects whose
 * draw methods return false when Back is pressed. ActivateWinScreen and ActivateLoseScreen set a
 * result state and then pause, so OnGUI shows the result window.
 */
using UnityEngine;

//this is the class that's attached to the pause menu gui. Do not put gui items that only need to be displayed during mainmenu
//or would have to be hidden during mainmenu here. For code that will be used for both on-screen gui and menu gui (the main menu)use Scripts
public class PauseMenu : MonoBehaviour{

  public GUISkin menuSkin;
  public Texture2D logoTexture;
  public Texture2D winTexture;
  public Texture2D loseTexture;

  public AudioClip menuClick;
  public AudioClip menuBackClick;

  public AudioClip winSong;
  public AudioClip loseSong;

  public Texture2D spawnTex;
  public Texture2D captureTimerTex;
  public Texture2D sliderTex;

  public int mainRectWidth = 300;
  public int mainRectHeight = 150;

  /// <summary>
  /// Both must be assigned from outside for pausing to disable and re-enable them; if either is
  /// missing, neither is touched.
  /// </summary>
  [HideInInspector]
  public MouseLook mouseLookCam, mouseLookFps;
  /// <summary>
  /// Blocks the Pause button and the Resume button, and makes PauseGame stop time even when a
  /// network peer type is still set.
  /// </summary>
  public bool disconnected;
  public bool lostConn;
  public bool server;
  
  private Rect pauseWindowRect;

  private OptionsMenu optionsMenu = new OptionsMenu();
  private HowToPlay howtoplayMenu = new HowToPlay();
  private Credits creditsMenu = new Credits();

  //pause menu state
  [HideInInspector]
  public bool isPaused { get; set; }//Could probably merely check if timescale is 0, but that seems hacky
  private bool quitConfirm;
  private bool lockedCursor;

  private enum MENU_STATE {MAIN = 0, QUIT_MENU_CONFIRM, QUIT_CONFIRM, OPTIONS, HOW_TO_PLAY, CREDITS, WIN, LOSE, MENU_STATE_NUM};
  private MENU_STATE state;

  void Start(){
    
    creditsMenu.CreditsSkin = Resources.Load("GUISkins/CreditsSkin") as GUISkin;

    //howtoplay needs some extra resources, inc'l GUIskin
    howtoplayMenu.HowToPlaySkin = Resources.Load("GUISkins/HowToPlaySkin") as GUISkin;
    howtoplayMenu.captureTimerTex = captureTimerTex;
    howtoplayMenu.spawnTex = spawnTex;
    howtoplayMenu.sliderTex = sliderTex;

    // Read once at start, so it does not follow later changes in network role.
    server = Network.isServer;
  }

  // Update is called once per frame
  void Update ()
  {
    // Rebuilt every frame so the window stays centred after a resolution change; at 1920x1080 with
    // the default 300x150 it starts at (810, 465).
    pauseWindowRect = new Rect(Screen.width/2 - mainRectWidth/2, Screen.height/2 - mainRectHeight/2, mainRectWidth, mainRectHeight);

    // Pressing Pause on a result screen also unpauses, because UnpauseGame resets state to MAIN.
    if (Input.GetButtonDown("Pause") && !disconnected)
    {
      if(isPaused)
	UnpauseGame();
      else
	PauseGame();
    }
    
  }//Update

  void OnGUI(){
    GUI.skin = menuSkin;
    if(isPaused){

      //quit confirmation, overrides pause menu
      if(quitConfirm){
	// Checked first so a pending confirmation replaces the win, lose or main window; each window
	// kind uses its own ID.
	GUILayout.Window(3, pauseWindowRect, confirmWindowFunc, "Pause Menu");
      }
      else if(state == MENU_STATE.WIN){
	GUILayout.Window(5, pauseWindowRect, winScreenWinFunc, "Victory!");
      }
      else if(state == MENU_STATE.LOSE){
	GUILayout.Window(6, pauseWindowRect, loseScreenWinFunc, "Defeat...");
      }
      else
	GUILayout.Window(2, pauseWindowRect, pauseWindowFunc, "Pause Menu"); 
    }//isPaused

  }//OnGUI
  
  public void PauseGame()
  {
    // In a live networked session time keeps running, and the pause only unlocks the cursor,
    // pauses audio and disables mouse look.
    if(Network.peerType == NetworkPeerType.Disconnected || disconnected)
      Time.timeScale = 0;
    isPaused = true;
    quitConfirm = false;
    // Saved so UnpauseGame can put the cursor lock back as it was before the pause.
    lockedCursor = Screen.lockCursor;
    Screen.lockCursor = false;
    AudioListener.pause = true;
    
    if(mouseLookCam && mouseLookFps){
      mouseLookCam.enabled = false;
      mouseLookFps.enabled = false;
    }
  }
  
  public void UnpauseGame()
  {
    // Time is set back to 1, not to any earlier scale.
    Time.timeScale = 1;
    isPaused = false;
    quitConfirm = false;
    Screen.lockCursor = lockedCursor;
    AudioListener.pause = false;
    // Returning to MAIN means the next pause opens the main page, not a sub-screen or a result
    // screen.
    state = MENU_STATE.MAIN;
    
    if(mouseLookCam && mouseLookFps){
      mouseLookCam.enabled = true;
      mouseLookFps.enabled = true;
    }
  }

  //PauseMenu: put GUI items here that only surv in-game and can be clicked while during gameplay
  private void pauseWindowFunc(int  windowID){ 

      if (state == MENU_STATE.MAIN){
	// Resume is offered only while connected; otherwise a box gives the reason, chosen by
	// lostConn.
	if(!disconnected && GUILayout.Button("Resume Game")){
	  GetComponent<AudioSource>().PlayOneShot(menuClick);
	  UnpauseGame();
	  state = MENU_STATE.MAIN;
	}
	else if(disconnected){
		if(lostConn){
		GUILayout.Box("GAME OVER\nA player's connection was lost");
		}
		else{
	  GUILayout.Box("GAME OVER\nA player has disconnected");
	  }
	}
	
	if(GUILayout.Button("How to Play")){
	  GetComponent<AudioSource>().PlayOneShot(menuClick);
	  state = MENU_STATE.HOW_TO_PLAY;
	}
	
	if(GUILayout.Button("Options")){
	  GetComponent<AudioSource>().PlayOneShot(menuClick);
	  state = MENU_STATE.OPTIONS;
	}
	
	if(GUILayout.Button("Credits")){
	  GetComponent<AudioSource>().PlayOneShot(menuClick);
	  state = MENU_STATE.CREDITS;
	}
	
	if(GUILayout.Button("Main Menu")){
	  GetComponent<AudioSource>().PlayOneShot(menuBackClick);
	  // quitConfirm switches OnGUI to the confirm window on its next pass, and state records which
	  // action is being confirmed.
	  quitConfirm = true;
	  state = MENU_STATE.QUIT_MENU_CONFIRM;
	}
	
	if(GUILayout.Button("Quit Game")){
	  GetComponent<AudioSource>().PlayOneShot(menuBackClick);
	  quitConfirm = true;
	  state = MENU_STATE.QUIT_CONFIRM;
	}
      }//state = MAIN

      //options menu screen, returns to the main pause screen when Back is pressed
      else if(state == MENU_STATE.OPTIONS){
	// Sub-screens are drawn inside the same window and stay open until their draw method returns
	// false on Back.
	if(!optionsMenu.DrawOptionsMenuGUI()){
	  GetComponent<AudioSource>().PlayOneShot(menuBackClick);
	  state = MENU_STATE.MAIN;
	}
      }//state = OPTIONS

      //how to play screen
      else if(state == MENU_STATE.HOW_TO_PLAY){
	if(!howtoplayMenu.DrawHowToPlayGUI()){
	  GetComponent<AudioSource>().PlayOneShot(menuBackClick);
	  state = MENU_STATE.MAIN;
	}
      }//state = HOW_TO_PLAY

      //credits screen
      else if(state == MENU_STATE.CREDITS){
	if(!creditsMenu.DrawCreditsGUI()){
	  GetComponent<AudioSource>().PlayOneShot(menuBackClick);
	  state = MENU_STATE.MAIN;
	}
      }

      
    }//pauseWindowFunc

  //Confirm quiting, restart or exiting the game all use this one
  private void confirmWindowFunc(int windowID){


    // Only the two quit states are handled; any other state draws an empty window and returns.
    if(state == MENU_STATE.QUIT_MENU_CONFIRM){
      if(Network.peerType != NetworkPeerType.Disconnected)
	GUILayout.Label("Are you sure you want to disconnect and return to the main menu?");
      else
	GUILayout.Label("Are you sure you want to return to the main menu?");
    }
    else if(state == MENU_STATE.QUIT_CONFIRM){
      if(Network.peerType != NetworkPeerType.Disconnected)
	GUILayout.Label("Are you sure you want to disconnect and exit the game?");
      else
	GUILayout.Label("Are you sure you want to exit the game?");
    }
    else{
      return;
    }

    if(GUILayout.Button("Yes")){
      // The time scale is reset before leaving so the loaded scene or a cancelled exit does not
      // start frozen; Disconnect is called even when offline.
      Time.timeScale = 1;
      GetComponent<AudioSource>().PlayOneShot(menuBackClick);
      Network.Disconnect();

      if(state == MENU_STATE.QUIT_MENU_CONFIRM){
	Application.LoadLevel("MainMenu");

      }
      else if(state == MENU_STATE.QUIT_CONFIRM){
	Application.Quit();
      }
      
      // Clearing both fields means that, if the game keeps running after Yes, OnGUI goes back to
      // the main pause page.
      state = MENU_STATE.MAIN;
      quitConfirm = false;
    }

    // No returns to the main pause page even when the confirmation came from a win or lose screen.
    if(GUILayout.Button("No")){
      GetComponent<AudioSource>().PlayOneShot(menuClick);
      
      quitConfirm = false;

      state = MENU_STATE.MAIN;
    
    }

  }//confrimWindowFunc
  
  //win screen
  private void winScreenWinFunc(int windowID){
    // The result texture is capped at 300 pixels wide to fit the default window width.
    GUILayout.Label(winTexture, GUILayout.MaxWidth(300));
    
    if(GUILayout.Button("View Map")){
      GetComponent<AudioSource>().PlayOneShot(menuClick);

      // Unpausing closes the result window so the player can look at the map; pressing Pause later
      // opens the normal pause menu.
      UnpauseGame();
    
      state = MENU_STATE.MAIN;
    }
    
    if(GUILayout.Button("Main Menu", GUILayout.MaxWidth(300))){
      GetComponent<AudioSource>().PlayOneShot(menuBackClick);
      
      quitConfirm = true;

      state = MENU_STATE.QUIT_MENU_CONFIRM;
    }
    
    if(GUILayout.Button("Quit Game", GUILayout.MaxWidth(300))){
      GetComponent<AudioSource>().PlayOneShot(menuBackClick);

      quitConfirm = true;

      state = MENU_STATE.QUIT_CONFIRM;
    }
  }//winscreenwinFunc
  
  /// <summary>
  /// Mirrors the win screen with the lose texture and title.
  /// </summary>
  private void loseScreenWinFunc(int windowID){
    GUILayout.Label(loseTexture, GUILayout.MaxWidth(300));
    
    if(GUILayout.Button("View Map")){
      GetComponent<AudioSource>().PlayOneShot(menuClick);

      UnpauseGame();
    
      state = MENU_STATE.MAIN;
    }
    
    if(GUILayout.Button("Main Menu", GUILayout.MaxWidth(300))){
      GetComponent<AudioSource>().PlayOneShot(menuBackClick);
      
      quitConfirm = true;

      state = MENU_STATE.QUIT_MENU_CONFIRM;
    }
    
    if(GUILayout.Button("Quit Game", GUILayout.MaxWidth(300))){
      GetComponent<AudioSource>().PlayOneShot(menuBackClick);

      quitConfirm = true;

      state = MENU_STATE.QUIT_CONFIRM;
    }
  }//loseScreenWinFunc
  
  public void ActivateWinScreen(){
    GetComponent<AudioSource>().PlayOneShot(winSong);
    
    // PauseGame clears quitConfirm, so the result window appears even if a quit confirmation was
    // open.
    state = MENU_STATE.WIN;
    PauseGame();
    
    // PauseGame pauses the listener, so it is unpaused again here to let the result song play
    // while the window is shown.
    AudioListener.pause = false;
  }
  
  public void ActivateLoseScreen(){
    GetComponent<AudioSource>().PlayOneShot(loseSong);

    state = MENU_STATE.LOSE;
    PauseGame();
    
    AudioListener.pause = false;
  }
  
}//class
