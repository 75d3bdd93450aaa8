using UnityEngine;

public class StrategyControllerGUI : MonoBehaviour {
	public GUISkin globalStatsSkin;
    public GUISkin roomDetailSkin;
    public Vector2 roomDetailSize = new Vector2(0, 0);
    public Texture2D spawnTokenTex;
    public Texture2D teamALogo;
    public Texture2D teamBLogo;
    public Texture captureTimerTex;
    public Material captureTimerMat;
    public Material planeMaterial;
    
    public BotTeamController friendlyController;
    public BotTeamController enemyController;
    public RoomSystem roomSystem;
    public PauseMenu pauseMenu;

    public int roomSize = 200; //room marker size, shrinks as the camera rises
    public Rect statsViewWindowRect = new Rect(10, 10, 200, 200);
    
    public int mouseHoverRoomID = -1;
  
  private Texture2D teamLogo;
  private int startRoomSize;
  
  private StrategyGameData data;
  private GameData gameData;

	// Use this for initialization
	void Start () {
	  data = GetComponent<StrategyGameData>();
	  gameData = ((GameData)FindObjectOfType(typeof(GameData)));
    roomSystem = ((RoomSystem)FindObjectOfType(typeof(RoomSystem)));
    pauseMenu = ((PauseMenu)FindObjectOfType(typeof(PauseMenu)));
    
    BotTeamController[] controllers = FindObjectsOfType(typeof(BotTeamController)) as BotTeamController[];
    foreach(BotTeamController controller in controllers){
      if(controller.team_ == gameData.playerTeam)
        friendlyController = controller;
      else
        enemyController = controller;
    }
    
    // Turns off the AI on the player's own team so the player controls it; an enemy controller is
    // picked for every other team found.
    friendlyController.GetComponent<SimpleAI_RTSPlayer>().enabled = false;
    
    if(friendlyController.team_ == Team.SIDE_A)
      teamLogo = teamALogo;
    else
      teamLogo = teamBLogo;

	startRoomSize = roomSize;
	planeMaterial = GameObject.FindGameObjectWithTag("Plane").renderer.material;
	}//start
	
	// Update is called once per frame
	void Update () {

		if(transform.position.y >= 160){
			// Above height 160 the marker shrinks linearly; at 160 it is 99 and at 300 it is 49,
			// reaching zero near 440.
			roomSize = (int)(-0.357f*transform.position.y + 157);
		}
		else{
			roomSize = startRoomSize;
		}


		// Tiling falls as the camera rises; at height 100 it is (8000-1000)/7 = 1000.
		float newTileFactor = (8000 - transform.position.y*10) / 7; //8000 is max height of camera. 7 is average scale to maintain. 
		planeMaterial.mainTextureScale = new Vector2(newTileFactor, newTileFactor);
	}

  //render in 2d screen space
  void OnGUI(){
	  
	  // The PersistentData ui flag hides this whole overlay.
	  if(!((PersistentData)FindObjectOfType(typeof(PersistentData))).ui) //gui disabled through options
	  	return;

	  GUI.skin = globalStatsSkin;
    
    //find the strategic camera for screen conversion
    Camera strategyCam = transform.Find("Strategy Camera").GetComponent<Camera>();
    
    //display only when game is not paused
    if(!pauseMenu.isPaused){
      
      //Global stats and information scroll-able window
      statsViewWindowRect = GUILayout.Window(0, statsViewWindowRect, StatsViewWindowFunc,
        "Strategic Resources");
      
      GUI.skin = roomDetailSkin;
      
      //Deciding which room info to display and do actions for
      int id = roomSystem.GetRoomCount() - 1;

	  //when camera is disabled, can't convert coordinates!
      if(strategyCam != null && id >= 0){
		  while(id >= 0){
			  
			  Room room = roomSystem.GetRoomByID(id);
			  int population = room.GetPopulation(friendlyController.team_);
			  
			  //position room detail gui
			  Vector3 point = room.GetPosition();
			  point = strategyCam.WorldToScreenPoint(point);
			  
			  Rect roomDetailRect = new Rect(point.x - (roomDetailSize.x/2), (Screen.height - point.y) - roomDetailSize.y/2,
				                             roomDetailSize.x, roomDetailSize.y);
			  
			  // Rooms holding friendly bots show their count as a button; empty allied rooms get a
			  // smaller label.
			  if(population > 0){
				  
				  //button also selects room
				  if(GUI.Button(roomDetailRect, population.ToString())){
					  room.GetComponent<SelectOnClick_SelectorParent>().OnMouseDown();
				  }
			  }
			  //also, show a clickable marker that denotes allied rooms inactive
			  else if(room.controller_ == friendlyController.team_){   
					  
					  int storeFontSize = GUI.skin.button.fontSize;
					  // The shared skin font is quartered for the empty marker and restored right
					  // after, so other buttons keep their size.
					  GUI.skin.button.fontSize = GUI.skin.button.fontSize/4;
					  
					  //clicking on the marker selects the room, too
					  if(GUI.Button(roomDetailRect, population.ToString())){
						  room.GetComponent<SelectOnClick_SelectorParent>().OnMouseDown();
					  }
					  GUI.skin.button.fontSize = storeFontSize;
			  }
			  
              //position spawn rate slider. Position the mouse cursor appropriately to adjust for a different spawn rate of
              //different bots
              roomDetailRect = new Rect(point.x - startRoomSize/2, Screen.height - point.y - 17, 
                                        startRoomSize, 35);
              
              //store percent-based slider adjustment input from user
              data.SetTarget(id, GUI.HorizontalSlider(roomDetailRect, data.GetTargetPercent(id), 0.0f, 100.0f));


			  //display bot spawn token at bot target spot, indicating which room bots are going to
			  //This will also tell player that the room is actively in contention
		      if(data.GetSpawnPercent(id) > 0){

					// The square is twice roomSize wide and centred on the room point, with y
					// flipped from screen to GUI coordinates.
					roomDetailRect = new Rect(point.x - roomSize*2/2, Screen.height - point.y - roomSize*2/2,
						                          (roomSize*2), (roomSize*2));
				
				GUI.DrawTexture(roomDetailRect, spawnTokenTex);
		      }
              
              //show a capture progress marker on allied or player attacked rooms
              if(room.controller_ == friendlyController.team_ ||
                 room.attacker_ == friendlyController.team_ ) {

                captureTimerMat.SetFloat("_Cutoff", Mathf.InverseLerp(0, room.CaptureTime, room.captureTimer_));

            	roomDetailRect = new Rect(point.x - roomSize*2/2, Screen.height - point.y - roomSize*2/2,
				                          (roomSize*2), (roomSize*2));

		      	// Graphics.DrawTexture is only valid during the Repaint event, so the other IMGUI
		      	// events skip it.
		      	if (Event.current.type.Equals(EventType.Repaint)) // Redraw the color mask based on the new value.
				 	Graphics.DrawTexture(roomDetailRect, captureTimerTex, captureTimerMat);
              }

				id--;
			  } //While IDs remain - room detail display

		  } //if camera is active - room detail display
    }//if pausemenu not paused
  

	}//ongui

  //Gui for the global stats
  void StatsViewWindowFunc(int windowID){ 
    
    //Sides uses their own logo. Could also use colors. Logo is crisper at low resolutions
    GUILayout.Box(teamLogo, GUILayout.MaxWidth(200), GUILayout.MaxHeight(50));
    
    GUILayout.Label("Wave Information");
    GUILayout.Box("Bot Spawn Rate: " + data.waveSpawnRate + "/wave");
    
    // Uses "secs" except when the shown whole number is 1, since the cast truncates values from 1
    // up to 2.
    if(data.waveTimer > 2 || data.waveTimer < 1)
      GUILayout.Box("Next Wave: " + (int) data.waveTimer + " secs");
    else
      GUILayout.Box("Next Wave: " + (int) data.waveTimer + " sec");
    
    GUILayout.Label("Bot Status");
    GUILayout.Box("Total Bots: " + data.totalBots);

    // Only the top 20 pixels act as the drag handle; the large width covers any window size.
    GUI.DragWindow(new Rect(0, 0, 10000, 20));
  }//StatsViewWindowFunc

}//class
