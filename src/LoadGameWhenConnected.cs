/*
 * Builds a match scene from a saved map, spawns the local player and the FPS avatars for both
 * teams, and tunes both RTS AIs by difficulty, keeping everything disabled until the match starts.
 * Start loads the rooms (which also fixes each team's start position), spawns players and
 * broadcasts OnPlayerCreated. It then calls StartGame at once when disconnected, or sends a
 * PlayerReady RPC to every peer. OnGUI counts those calls and lets the server send the StartGame
 * RPC to all peers. StartGame chooses which missing roles get AI, re-enables controllers and the
 * player, switches the game to PLAYING and destroys this component.
 */
using UnityEngine;

public class LoadGameWhenConnected : MonoBehaviour {

    /// <summary>
    /// Both RTS AIs get the same difficulty settings in Start; in networked games StartGame enables
    /// them only for roles that have no human.
    /// </summary>
    public SimpleAI_RTSPlayer teamAControllerAI;
    public SimpleAI_RTSPlayer teamBControllerAI;
    /// <summary>
    /// Kept disabled while loading and re-enabled in StartGame.
    /// </summary>
    public BotTeamController teamAController;
    public BotTeamController teamBController;
    public Texture2D startGameTex;
    public GUISkin menuSkin;

    private GameStateController gameStarter;
    /// <summary>
    /// Filled by LoadMapFromFile from the rooms each side controls, with y forced to 3.
    /// </summary>
    private Vector3 teamAstartPos, teamBstartPos;
    private GameObject playerObj;

    //gameData
    private GameData gameData;
    private GameEvents gameEvents;

    //get number of players connected
    private int playersReady;

    /// <summary>
    /// Size in pixels of the loading box that OnGUI centres on screen.
    /// </summary>
    public int loadScreenWidth = 400;
    public int loadScreenHeight = 225;

    // Use this for initialization
    void Start(){
        gameStarter = (GameStateController)FindObjectOfType(typeof(GameStateController));

        //get game data
        gameData = (GameData)FindObjectOfType(typeof(GameData));
        // LoadMapFromFile must run before the player is instantiated, because it sets
        // teamAstartPos and teamBstartPos.
        gameEvents = (GameEvents)FindObjectOfType(typeof(GameEvents));

        //read map from file
        LoadMapFromFile(gameData.playerTeam);

        //create player
        playerObj = (GameObject)Instantiate(Resources.Load("Prefabs/PlayerController"), gameData.playerTeam == Team.SIDE_A ? teamAstartPos : teamBstartPos, transform.rotation);

        //create remote players
        if(Network.peerType != NetworkPeerType.Disconnected){
            // Networked and FPS: the only other FPS avatar is the opponent's, e.g. playerTeam
            // SIDE_A gives remoteTeam SIDE_B, spawned at teamBstartPos.
            if(gameData.playerRole == GameData.PLAYER_ROLE.ROLE_FPS){
                //this player
                Team remoteTeam = gameData.playerTeam == Team.SIDE_A ? Team.SIDE_B : Team.SIDE_A;

                GameObject remote = (GameObject)Instantiate(Resources.Load("Prefabs/RemoteFPSPlayer"), remoteTeam == Team.SIDE_A ? teamAstartPos : teamBstartPos, transform.rotation);
                remote.GetComponent<FPSPlayerStatus>().team = remoteTeam;
                remote.GetComponent<FPSPlayerStatus>().remote = true;

                if(remoteTeam == Team.SIDE_A){
                    gameData.fpsPlayerA = remote.GetComponent<FPSPlayerStatus>();
                    // The local FPSPlayerStatus sits on a child of the PlayerController prefab,
                    // hence GetComponentInChildren.
                    gameData.fpsPlayerB = playerObj.GetComponentInChildren<FPSPlayerStatus>();
                }
                else if(remoteTeam == Team.SIDE_B){
                    gameData.fpsPlayerB = remote.GetComponent<FPSPlayerStatus>();
                    gameData.fpsPlayerA = playerObj.GetComponentInChildren<FPSPlayerStatus>();
                }
                else{
                    Debug.LogError("Bad Team");
                }

            }
            //must be RTS client, create two FPS players
            else{
                // A networked player who is not FPS has no local avatar, so both teams get
                // remote-flagged avatars.
                GameObject teamAFPS = (GameObject)Instantiate(Resources.Load("Prefabs/RemoteFPSPlayer"), teamAstartPos, transform.rotation);
                teamAFPS.GetComponent<FPSPlayerStatus>().team = Team.SIDE_A;
                teamAFPS.GetComponent<FPSPlayerStatus>().remote = true;
                gameData.fpsPlayerA = teamAFPS.GetComponent<FPSPlayerStatus>();

                GameObject teamBFPS = (GameObject)Instantiate(Resources.Load("Prefabs/RemoteFPSPlayer"), teamBstartPos, transform.rotation);
                teamBFPS.GetComponent<FPSPlayerStatus>().team = Team.SIDE_B;
                teamBFPS.GetComponent<FPSPlayerStatus>().remote = true;
                gameData.fpsPlayerB = teamBFPS.GetComponent<FPSPlayerStatus>();
            }
        }
        //singleplayer (local)
        else{
            // Singleplayer: the local avatar is used for the player's side and the other side gets
            // a remote-flagged avatar at its start position.
            if(gameData.playerTeam == Team.SIDE_A){
                gameData.fpsPlayerA = playerObj.GetComponentInChildren<FPSPlayerStatus>();

                GameObject teamBFPS = (GameObject)Instantiate(Resources.Load("Prefabs/RemoteFPSPlayer"), teamBstartPos, transform.rotation);
                teamBFPS.GetComponent<FPSPlayerStatus>().team = Team.SIDE_B;
                teamBFPS.GetComponent<FPSPlayerStatus>().remote = true;
                gameData.fpsPlayerB = teamBFPS.GetComponent<FPSPlayerStatus>();
            }
            else if(gameData.playerTeam == Team.SIDE_B){
                gameData.fpsPlayerB = playerObj.GetComponentInChildren<FPSPlayerStatus>();

                GameObject teamAFPS = (GameObject)Instantiate(Resources.Load("Prefabs/RemoteFPSPlayer"), teamAstartPos, transform.rotation);
                teamAFPS.GetComponent<FPSPlayerStatus>().team = Team.SIDE_A;
                teamAFPS.GetComponent<FPSPlayerStatus>().remote = true;
                gameData.fpsPlayerA = teamAFPS.GetComponent<FPSPlayerStatus>();
            }
            else{
                Debug.LogError("Bad Team");
            }
        }

        //Initialize things that want to know about the player
        GameObject[] objectList = (GameObject[])FindObjectsOfType(typeof(GameObject));
        // Receivers can already read gameData.fpsPlayerA and fpsPlayerB, since both were assigned
        // above.
        foreach(GameObject obj in objectList){
            obj.SendMessage("OnPlayerCreated", SendMessageOptions.DontRequireReceiver);
        }

        //disable everything
        playerObj.SetActive(false);
        // The player and both team controllers stay off until StartGame turns them back on.
        teamAController.enabled = false;
        teamBController.enabled = false;

        // The defaults match EASY, so any other difficulty value behaves as EASY. In each preset
        // the three percentages add up to 100 (20+40+40, 40+40+20, 80+20+0); harder presets
        // shorten decisionTime_ and shift weight to spread offense.
        float decTime = 11;
        float spreadOffPerc = 20;
        float singleOffPerc = 40;
        float defensivePerc = 40;
        if (gameData.difficulty == GameData.GAME_DIFFICULTY.EASY)
            {
                       decTime = 11;  spreadOffPerc = 20; singleOffPerc = 40; defensivePerc = 40;
            }
            else if (gameData.difficulty == GameData.GAME_DIFFICULTY.MEDIUM)
            {
                       decTime = 8;   spreadOffPerc = 40; singleOffPerc = 40; defensivePerc = 20;
            }
            else if (gameData.difficulty == GameData.GAME_DIFFICULTY.HARD)
            {
                       decTime = 1;   spreadOffPerc = 80; singleOffPerc = 20; defensivePerc = 0;
            }
        // Both teams receive identical AI settings; only which AI is enabled differs.
        teamAControllerAI.decisionTime_ = decTime;
        teamAControllerAI.AItype = RTSAIType.SINGLE_SPREAD_FUSION;
        teamAControllerAI.spreadOffsensivePercent = spreadOffPerc;
        teamAControllerAI.singleOffsensivePercent = singleOffPerc;
        teamAControllerAI.defensivePercent = defensivePerc;
        
        teamBControllerAI.decisionTime_ = decTime;
        teamBControllerAI.AItype = RTSAIType.SINGLE_SPREAD_FUSION;
        teamBControllerAI.spreadOffsensivePercent = spreadOffPerc;
        teamBControllerAI.singleOffsensivePercent = singleOffPerc;
        teamBControllerAI.defensivePercent = defensivePerc;


        //if client, wait for the server to tell them to start
        if(Network.peerType != NetworkPeerType.Disconnected){
            // Every AI starts off here, so StartGame can switch on just the roles that lack a
            // human.
            teamAControllerAI.enabled = false;
            teamBControllerAI.enabled = false;
            gameData.fpsPlayerA.GetComponent<SimpleAI_FPS>().enabled = false;
            gameData.fpsPlayerB.GetComponent<SimpleAI_FPS>().enabled = false;

            Transform fpsRole = FindObjectOfType(typeof(FPSControllerGUI)) as Transform;
            if(fpsRole){
                fpsRole.GetComponent<Entity>().enabled = false;
            }

            // RPCMode.All also runs PlayerReady on the sender, so each peer's count includes
            // itself.
            networkView.RPC("PlayerReady", RPCMode.All);
        }
        //if singleplayer, there is no need to wait
        else{
            // Singleplayer has no peers to wait for.
            StartGame();
        }
    }

    /// <summary>
    /// Runs directly in singleplayer, or on every peer when the server presses the start button in
    /// OnGUI.
    /// </summary>
    [RPC]
    void StartGame(){
        // OnNetworkLoadedLevel is broadcast only in networked games.
        if(Network.peerType != NetworkPeerType.Disconnected){
            GameObject[] objectList = (GameObject[])FindObjectsOfType(typeof(GameObject));
            foreach(GameObject obj in objectList){
                obj.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
            }
        }

        //disable map's camera
        GameObject.Find("Main Camera").SetActive(false);

        //determine who is an AI
        if(Network.peerType != NetworkPeerType.Disconnected){
            //if friendly rts does not exist, enable rts ai
            if(!gameData.friendlyRTSexists){
                // No friendly RTS human, so the AI for the player's own team takes that role.
                if(gameData.playerTeam == Team.SIDE_A ){
                    teamAControllerAI.enabled = true;
                }
                else{
                    teamBControllerAI.enabled = true;
                }
            }

            //if friendly fps does not exist, enable fps ai
            if(!gameData.friendlyFPSexists){
                // Likewise for a missing friendly FPS human on the player's own team.
                if(gameData.playerTeam == Team.SIDE_A){
                    gameData.fpsPlayerA.GetComponent<SimpleAI_FPS>().enabled = true;
                }
                else{
                    gameData.fpsPlayerB.GetComponent<SimpleAI_FPS>().enabled = true;
                }
            }

            //if opposing rts doesn't exist, enable rts ai
            if(!gameData.opposingRTSexists){
                // With no opposing RTS human, the other team's RTS AI is enabled.
                if(gameData.playerTeam == Team.SIDE_A){
                    teamBControllerAI.enabled = true;
                }
                else{
                    teamAControllerAI.enabled = true;
                }

                //if opposing fps does not exist and opposing rts does not exist, enable fps ai (opposing fps player will not exist)
                if(!gameData.opposingFPSexists){
                    // The opposing FPS AI starts only when both opposing roles are empty and the
                    // local player is RTS or has no friendly RTS. Example: an FPS player with a
                    // human RTS teammate and no opponents gets an opposing RTS AI, but the
                    // opposing FPS AI stays off.
                    if(gameData.playerRole == GameData.PLAYER_ROLE.ROLE_STRATEGY || !gameData.friendlyRTSexists){
                        if(gameData.playerTeam == Team.SIDE_A){
                            gameData.fpsPlayerB.GetComponent<SimpleAI_FPS>().enabled = true;
                        }
                        else{
                            gameData.fpsPlayerA.GetComponent<SimpleAI_FPS>().enabled = true;
                        }
                    }
                }
            }
        }

        //enable
        teamAController.enabled = true;
        // Controllers and player are enabled only after the AI choices above are made.
        teamBController.enabled = true;
        playerObj.SetActive(true);

        //transistion from waiting to playing
        gameStarter.StartGameState(!Network.isClient);
        // StartGameState above receives true on the server and in singleplayer and false on
        // clients; the shared state then becomes PLAYING.
        gameEvents.currGameState = GameEvents.GameState.PLAYING;

        // Only this component is removed, so the loading GUI stops drawing and StartGame cannot
        // run on it again.
        Destroy(this);
    }

    /// <summary>
    /// Draws the loading box each GUI pass; what it shows depends on playersReady and whether this
    /// peer is the server.
    /// </summary>
    void OnGUI () {
        GUI.skin = menuSkin;

        //place gui in center of screen
        GUILayout.BeginArea(new Rect((Screen.width/2)-(loadScreenWidth/2), (Screen.height/2)-(loadScreenHeight/2), loadScreenWidth, loadScreenHeight));
        // The +1 counts the host itself, e.g. two joined players need three PlayerReady calls
        // before the button appears.
        if(Network.isServer && playersReady == gameData.players.Count + 1){ //all joined players already loaded
            if(GUILayout.Button(new GUIContent(startGameTex, "Start Game"), GUILayout.MaxWidth(400), GUILayout.MaxHeight(195))){
                //enable sending messages to client
                networkView.RPC("StartGame", RPCMode.All);
            }
            GUILayout.Label(GUI.tooltip);
        }
        else if(playersReady > 1){
            // More than one ready peer means loading has progressed, so clients wait for the host.
            GUILayout.Box("Waiting for host to start...");
        }
        else{
            GUILayout.Box("Waiting for players to load...");
        }
        GUILayout.EndArea();
    }

    [RPC]
    void PlayerReady(){
        // Incremented on each peer once per PlayerReady RPC, including this peer's own call.
        playersReady += 1;
    }

    /// <summary>
    /// Instantiates a room, a floor tile and a capture timer for each room in the named map,
    /// registers each room with the RoomSystem and records each team's start position.
    /// </summary>
    void LoadMapFromFile(Team playerTeam){
        Map map = new Map();
        map.name = gameData.map;
        map.Deserialize();

        foreach(Map.Room room in map.rooms){
            string hexRoom = "prefabs/HexagonRoom2";
            string hexFloor = "prefabs/HexagonFlat";

            // This quaternion is a -90 degree turn about the y axis.
            GameObject roomObj = (GameObject)Instantiate(Resources.Load(hexRoom), room.pos, new Quaternion(0, -0.7071068f, 0, 0.7071068f));

            Vector3 floorposition = room.pos;
            // Floor tiles sit at a fixed height of -4 under each room's x and z.
            floorposition.y = (-4);
            Instantiate(Resources.Load(hexFloor), floorposition, Quaternion.Euler(-90, -90, 0));

            Room newRoom = roomObj.transform.GetComponentInChildren<Room>();
            // Copies the map's neighbour data and owning team onto the spawned Room.
            newRoom.neighborMask = room.neighbors;

            RoomSystem rmSys = (RoomSystem)FindObjectOfType(typeof(RoomSystem));
            rmSys.AddRoom(newRoom);
            newRoom.controller_ = room.controller;

            // If several rooms belong to the same side, the last one read becomes that side's
            // start position.
            if(room.controller == Team.SIDE_A){
                teamAstartPos = room.pos;
            }
            else if(room.controller == Team.SIDE_B){
                teamBstartPos = room.pos;
            }
            // Reset on every room, so both start heights are 3 whenever the map has any rooms.
            teamAstartPos.y = 3;
            teamBstartPos.y = 3;

            // add in the capture timer
            Vector3 pos = room.pos;
            // The capture timer is placed at the room's x and z and linked to the new Room and its
            // id.
            pos.y = -.23f;
            GameObject capObj = (GameObject)Instantiate(Resources.Load("prefabs/CaptureTimer"), pos, Quaternion.Euler(90, 0, 0));
            RoomData rData = capObj.GetComponent<RoomData>();
            rData.room_ = newRoom;
            rData.id = newRoom.GetRoomID();
        }
    }
}
