/*
 * Runs a multiplayer lobby screen with Unity's immediate-mode GUI and its legacy Network API.
 * OnGUI redraws the roster, the map and difficulty pickers, the role and team pickers, the
 * connection controls and a chat panel on every GUI event. Clicks update the shared GameData and
 * are mirrored to the other peers by RPC. Unity network callbacks fill gameData.players and the
 * slot flags such as friendlyRTSexists and opposingRTSexists, and the server gives each joining
 * client a role, team and id before announcing it to the others. Start must run first, since
 * Update and OnGUI both dereference gameData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NetworkLobby : MonoBehaviour
{
	/// <summary>
	/// Found or created in Start; every other method assumes it is non-null.
	/// </summary>
	public GameData gameData;

	/// <summary>
	/// Shown in the bottom status box; each network callback overwrites it.
	/// </summary>
	private string currentStatus = "Network connection not available";

	/// <summary>
	/// GUI-side indices into diffNames, mapNames, roleNames and teamNames, kept in step with
	/// gameData by the buttons and RPC handlers.
	/// </summary>
	private int diff, map, role, team;

	/// <summary>
	/// Pixel margin applied on every side of the lobby area.
	/// </summary>
	public int marginSize = 20;
	/// <summary>
	/// Divisor for column width: on a 1024-pixel-wide screen with margin 20, blockWidth is (1024 -
	/// 20) / 5 = 200.
	/// </summary>
	public int widthSeg = 5;
	private Vector2 settingsScrollPos;

	public Texture2D map1tex;
	public Texture2D map2tex;
	public Texture2D map3tex;

	public Texture2D diff1tex;
	public Texture2D diff2tex;
	public Texture2D diff3tex;

	public Texture2D fpsTex;
	public Texture2D rtsTex;

	public Texture2D teamATex;
	public Texture2D teamBTex;

	/// <summary>
	/// Display names indexed by diff, map, role and team; their order must match the integers
	/// exchanged in RPCs.
	/// </summary>
	private string[] diffNames = new string[] { "Easy", "Medium", "Hard" };
	private string[] mapNames = new string[] { "Chokepoint Arena", "Cross-over Arena", "Doomspace Arena" };
	private string[] roleNames = new string[] { "General", "Centurion" };
	private string[] teamNames = new string[] { "Team A", "Team B" };

	/// <summary>
	/// Set when this peer starts a server or joins one; it shows the Start Game button or the
	/// waiting message.
	/// </summary>
	private bool networkReady;

	/// <summary>
	/// Static counter for player ids, used only on the server: the host takes the current value in
	/// OnServerInitialized, and each admitted client takes the next one. Start does not reset it.
	/// </summary>
	private static int currID = 0;

	// Network settings
	string remoteIP = "192.168.1.1";
	/// <summary>
	/// Port a client connects to; it changes only when the text field parses as an integer.
	/// </summary>
	int remotePort = 8003;
	/// <summary>
	/// Port passed to Network.InitializeServer.
	/// </summary>
	int listenPort = 8003;
	/// <summary>
	/// Switches between GUID-based NAT punchthrough and a plain IP and port connection.
	/// </summary>
	bool useNat;
	/// <summary>
	/// Must be non-empty before Connect is honoured in NAT mode.
	/// </summary>
	string remoteGUID = string.Empty;

	// Chat settings
	string inputField = "Enter a message...";
	/// <summary>
	/// Chat scroll offset; ApplyGlobalChatText sets y very high so the view jumps to the newest
	/// entry.
	/// </summary>
	Vector2 scrollPosition;
	/// <summary>
	/// Chat history, capped at 50 entries by ApplyGlobalChatText.
	/// </summary>
	List<ChatEntry> entries = new List<ChatEntry>();

	/// <summary>
	/// One chat line; isMine left-aligns local messages and right-aligns received ones.
	/// </summary>
	class ChatEntry
	{
		public string sender = string.Empty;
		public string text = string.Empty;
		public bool isMine = true;
	}

	/// <summary>
	/// Reuses a GameData already in the scene or instantiates the prefab from Resources. It then
	/// clears the network data so the roster starts empty until connections fill it.
	/// </summary>
	void Start()
	{
		// First, check if gameData exists
		gameData = FindObjectOfType(typeof(GameData)) as GameData;
		if (gameData == null)
		{
			// If not, create it from prefab
			gameData = ((GameObject)Instantiate(Resources.Load("Prefabs/GameData"), transform.position, transform.rotation)).GetComponent<GameData>();
		}
		// Clear out all game data that will get repopulated by server and/or new players as they join
		gameData.ClearNetworkData();
	}
	/// <summary>
	/// Calls gameData.Validate every frame, so it keeps up with roster changes made by the RPC
	/// handlers.
	/// </summary>
	public void Update(){
		gameData.Validate ();
	}

	/// <summary>
	/// Rebuilt on every GUI event, and a click takes effect on the event where GUILayout.Button
	/// returns true. The layout has three columns: roster, settings plus network, and chat.
	/// </summary>
	void OnGUI()
	{
		// The skin is reloaded on every call and swapped for the chat skin partway through, at the
		// third column.
		GUI.skin = Resources.Load("GUISkins/LobbyGUISkin") as GUISkin;

		int blockWidth = (Screen.width - marginSize) / widthSeg;

		GUILayout.BeginArea(new Rect(marginSize, marginSize, Screen.width - marginSize * 2, Screen.height - marginSize * 2));
		GUILayout.Box ("Multiplayer Game Setup"); //Display GUI Title
		GUILayout.BeginHorizontal();

		GUILayout.BeginVertical ();
			GUILayout.Box (gameData.playerName, GUILayout.Width (blockWidth));
			// Local player's card: address, team, role, and a Hosting line when gameData.host is
			// HOST.
			GUILayout.Box (Network.player.ipAddress.ToString () + ":" + Network.player.port.ToString () + "\n" + gameData.playerTeam.ToString () + "\n" + gameData.playerRole.ToString () + (gameData.host == GameData.HOSTING_CHOICE.HOST ? "\nHosting" : string.Empty), GUILayout.ExpandHeight (true), GUILayout.Width(blockWidth));
			// Remote players come from gameData.players, and entries that are not connected are
			// skipped.
			foreach (GameData.BoldrNetPlayer player in gameData.players){
				if (player.connected){
					GUILayout.Box (player.name, GUILayout.Width (blockWidth));
					GUILayout.Box (player.netPlayer.ipAddress.ToString () + ":" + player.netPlayer.port.ToString () + "\n" + player.team.ToString () + "\n" + player.role.ToString () + (player.host ? "\nHosting" : string.Empty), GUILayout.ExpandHeight (true), GUILayout.Width(blockWidth));
				}
			}
			// Pads the roster with AI placeholder cards. With one remote player, i runs from 2 to
			// 3, so the local, remote and two AI cards make four.
			for (int i = gameData.players.Count + 1; i < 4; i++){
				GUILayout.Box ("AI " + i, GUILayout.Width (blockWidth));
				GUILayout.Box ("Human Not Connected", GUILayout.ExpandHeight (true), GUILayout.Width(blockWidth));
			}

		GUILayout.EndVertical ();

		GUILayout.BeginVertical ();
		settingsScrollPos = GUILayout.BeginScrollView (settingsScrollPos);
		GUILayout.Box ("Game Settings");
		// Every peer sees the map and difficulty, but only the host gets the picker buttons below.
		GUILayout.Box ("Map: " + mapNames [map] + "\nAI Difficulty: " + diffNames [diff], GUILayout.ExpandHeight (true)); 

		// Non-hosts change these only through the ChangeMap and ChangeDifficulty RPCs.
		if(gameData.host == GameData.HOSTING_CHOICE.HOST) {
			GUILayout.BeginHorizontal ();
			GUILayout.FlexibleSpace ();
			// Each map button sets the scene name in gameData and the index in map. When
			// connected, it sends the name to the peers, and ChangeMap turns the name back into an
			// index on arrival.
			if (GUILayout.Button(new GUIContent (map1tex, "Play on Chokepoint Arena"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(130))) {
				gameData.map = "DefaultMap";
				map = 0;
				// Offline the choice stays local; OnPlayerConnected later pushes gameData.map and
				// diff to each client that joins.
				if (Network.peerType != NetworkPeerType.Disconnected) {
					networkView.RPC("ChangeMap", RPCMode.Others, gameData.map);
				} 				
			}
			if (GUILayout.Button(new GUIContent (map2tex, "Play on Cross-over Arena"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(130))) {
				gameData.map = "DefaultMap2";
				map = 1;
				
				if (Network.peerType != NetworkPeerType.Disconnected) {
					networkView.RPC("ChangeMap", RPCMode.Others, gameData.map);
				}
			}
			if (GUILayout.Button(new GUIContent (map3tex, "Play on Doomspace Arena"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(130))) {
				gameData.map = "DefaultMap3";
				map = 2;
				
				if (Network.peerType != NetworkPeerType.Disconnected) {
					networkView.RPC("ChangeMap", RPCMode.Others, gameData.map);
				}
			}
			GUILayout.FlexibleSpace ();
			GUILayout.EndHorizontal ();
			GUILayout.BeginHorizontal ();
			GUILayout.FlexibleSpace ();
			// Difficulty buttons send the integer index, which ChangeDifficulty turns back into
			// the enum.
			if (GUILayout.Button(new GUIContent (diff1tex, "Easy"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(64))) {
				gameData.difficulty = GameData.GAME_DIFFICULTY.EASY;
				diff = 0;
				if (Network.peerType != NetworkPeerType.Disconnected) {
					networkView.RPC("ChangeDifficulty", RPCMode.Others, diff);
				}
			}
			if (GUILayout.Button(new GUIContent (diff2tex, "Medium"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(64))) {
				gameData.difficulty = GameData.GAME_DIFFICULTY.MEDIUM;
				diff = 1;
				if (Network.peerType != NetworkPeerType.Disconnected) {
					networkView.RPC("ChangeDifficulty", RPCMode.Others, diff);
				}
			}
			if (GUILayout.Button(new GUIContent (diff3tex, "Hard"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(64))) {
				gameData.difficulty = GameData.GAME_DIFFICULTY.HARD;
				diff = 2;
				if (Network.peerType != NetworkPeerType.Disconnected) {
					networkView.RPC ("ChangeDifficulty", RPCMode.Others, diff);
				}
			}
			GUILayout.FlexibleSpace ();
			GUILayout.EndHorizontal ();
		}

		GUILayout.Box ("Player Settings");
		// Every peer, host or not, gets the role and team pickers.
		GUILayout.Box ("Role: " + roleNames [role] + "\nTeam: " + teamNames[team], GUILayout.ExpandHeight (true));
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button(new GUIContent (rtsTex, "RTS"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(130))) {
			// The old role is encoded as 1 for FPS and 0 otherwise, matching the role indices. It
			// is sent with the new role, the current team twice and this player's id.
			int myOldRole = (gameData.playerRole == GameData.PLAYER_ROLE.ROLE_FPS ? 1 : 0);
			gameData.playerRole = GameData.PLAYER_ROLE.ROLE_STRATEGY;
			role = 0;
			if (Network.peerType != NetworkPeerType.Disconnected) {
				// Receivers find the sender by matching gameData.id against their own players
				// list.
				networkView.RPC("ChangeRoleAndTeam", RPCMode.Others, role, myOldRole, team, team, gameData.id);
			}			
		}
		if (GUILayout.Button(new GUIContent (fpsTex, "FPS"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(130))) {
			int myOldRole = (gameData.playerRole == GameData.PLAYER_ROLE.ROLE_FPS ? 1 : 0);
			gameData.playerRole = GameData.PLAYER_ROLE.ROLE_FPS;
			role = 1;
			if (Network.peerType != NetworkPeerType.Disconnected) {
				networkView.RPC("ChangeRoleAndTeam", RPCMode.Others, role, myOldRole, team, team, gameData.id);
			}
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button(new GUIContent (teamATex, "Red Team"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(64))) {
			// The team buttons mirror the role buttons: they send the current role twice, then the
			// new and old team.
			int myOldTeam = (gameData.playerTeam == Team.SIDE_B ? 1 : 0);
			gameData.playerTeam = Team.SIDE_A;
			team = 0;
			if (Network.peerType != NetworkPeerType.Disconnected) {
				networkView.RPC("ChangeRoleAndTeam", RPCMode.Others, role, role, team, myOldTeam, gameData.id);
			}
		}
		if (GUILayout.Button(new GUIContent (teamBTex, "Blue Team"), GUILayout.MaxWidth(130), GUILayout.MaxHeight(64))) {
			int myOldTeam = (gameData.playerTeam == Team.SIDE_B ? 1 : 0);
			gameData.playerTeam = Team.SIDE_B;
			team = 1;
			if (Network.peerType != NetworkPeerType.Disconnected) {
				networkView.RPC("ChangeRoleAndTeam", RPCMode.Others, role, role, team, myOldTeam, gameData.id);
			}
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();

		GUILayout.EndScrollView ();
		GUILayout.FlexibleSpace ();

		//Network settings
		GUILayout.Box ("Network Settings");

		// Connection controls appear only while disconnected; once connected, the local GUID, the
		// addresses and a Disconnect button appear instead.
		if (Network.peerType == NetworkPeerType.Disconnected){
			useNat = GUILayout.Toggle(useNat, "Use NAT punchthrough");
			GUILayout.BeginHorizontal ();
			if(gameData.host == GameData.HOSTING_CHOICE.HOST) {
				// The server accepts up to 32 connections, but OnPlayerConnected turns players
				// away once the roster holds three.
				if (GUILayout.Button("Start Server"))
					Network.InitializeServer(32, listenPort, useNat);
				GUILayout.Label("Server Listen Port:", GUILayout.ExpandWidth(false));
				int parsedListenPort;
				// Unparsable text leaves the port unchanged, so the field shows the last valid
				// value again on the next redraw.
				if (Int32.TryParse(GUILayout.TextField(listenPort.ToString()), out parsedListenPort))
					listenPort = parsedListenPort;

			} else {
				if (GUILayout.Button("Connect")){
					// NAT mode connects by GUID and refuses an empty one; plain mode uses the IP
					// and port fields.
					if (useNat){
						if (remoteGUID == string.Empty)
							Debug.LogWarning("Invalid GUID given, must be a valid one as reported by Network.player.guid or returned in a HostData struture from the master server");
						else
							Network.Connect(remoteGUID);
					} else {
						Network.Connect(remoteIP, remotePort);
					}
				}
				if (useNat){
					GUILayout.Label("Server GUID:");
					remoteGUID = GUILayout.TextField(remoteGUID, GUILayout.MinWidth(145));
				} else {
					GUILayout.Label("Server IP:", GUILayout.ExpandWidth(false));
					remoteIP = GUILayout.TextField(remoteIP, GUILayout.MinWidth(100));
					GUILayout.Label("Port:", GUILayout.ExpandWidth(false));
					int parsedRemotePort;
					if (Int32.TryParse(GUILayout.TextField(remotePort.ToString()), out parsedRemotePort))
						remotePort = parsedRemotePort;
				}
			}
			GUILayout.EndHorizontal ();
		} else {
			if (useNat)
				GUILayout.Box ("GUID:\n" + Network.player.guid);
			GUILayout.Box ("Local IP/port:\n" + Network.player.ipAddress + ":" + Network.player.port);
			GUILayout.Box ("External IP/port:\n" + Network.player.externalIP + ":" + Network.player.externalPort);
			
			if (GUILayout.Button("Disconnect")){
				Network.Disconnect(200);
				// Cleared here so the Start Game button and the waiting message disappear at once.
				networkReady = false;
			}
		}

			
		// Only the server can start: it validates gameData, tells the other peers to load the game
		// scene, then loads it locally.
		if (networkReady){
			if(Network.isServer)
			{
				if(GUILayout.Button("Start Game!"))
				{
					gameData.Validate ();
					networkView.RPC("StartGame", RPCMode.Others);
					StartGame();
				}
			}
			else if(Network.isClient)
			{
				GUILayout.Box ("Waiting for host to start...");
			}
		}
		GUILayout.EndVertical ();
			
		
		GUILayout.BeginVertical ();
		// This skin supplies the chat_leftaligned and chat_rightaligned label styles.
		GUI.skin = Resources.Load("GUISkins/ChatGUISkin") as GUISkin;

		GUILayout.Box ("Chat", GUILayout.Width(blockWidth));
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(blockWidth));
		foreach (ChatEntry entry in entries)
		{
			GUILayout.BeginHorizontal();
			if(entry.isMine)
			{
				GUILayout.Label(entry.text, "chat_leftaligned");
				GUILayout.FlexibleSpace();
			}
			else
			{
				GUILayout.FlexibleSpace();
				GUILayout.Label(entry.text, "chat_rightaligned");
			}
			GUILayout.EndHorizontal();
			GUILayout.Space(3);
		}
		GUILayout.EndScrollView();
		// Enter with non-empty text adds the message locally as mine (1) and sends it to the
		// others as not mine (0), then empties the field. The check runs before the TextField is
		// drawn on the same event.
		if (Event.current.type == EventType.KeyDown && Event.current.character == '\n' && inputField.Length > 0)
		{
			//When submit is hit, and input field is not empty.
			// First, add it locally
			ApplyGlobalChatText(inputField,1);
			networkView.RPC("ApplyGlobalChatText", RPCMode.Others, inputField, 0);
			inputField = string.Empty;
		}
		GUI.SetNextControlName("Chat input field");
		inputField = GUILayout.TextField(inputField, GUILayout.Width(blockWidth));
		GUILayout.EndVertical ();

		GUILayout.EndHorizontal ();

		GUILayout.Box (currentStatus);
		if (GUILayout.Button ("Main Menu")) 
			Application.LoadLevel("MainMenu");
		GUILayout.EndArea();
	}

	/// <summary>
	/// Host setup: the server player is always the Side A strategy player and starts on DefaultMap3
	/// at Easy. It takes the current currID, which is 0 the first time.
	/// </summary>
	void OnServerInitialized()
	{
		networkReady = true;
		currentStatus = "Server Initialized";
		// Server initializes as host character from list
		gameData.playerRole = GameData.PLAYER_ROLE.ROLE_STRATEGY;
		gameData.playerTeam = Team.SIDE_A;
		// Host always controls Side A
		gameData.friendlyRTSexists = true;
		// Server initializes map and difficulty
		gameData.map = "DefaultMap3";
		map = 2;
		gameData.difficulty = GameData.GAME_DIFFICULTY.EASY;
		diff = 0;
		gameData.id = currID++;
	}

	/// <summary>
	/// No RPC announces the host, so the client builds the host's roster entry here:
	/// Network.connections[0] as its connection, strategy role, Side A and id 0, and it sets
	/// opposingRTSexists. The server's ChangeMap and ChangeDifficulty RPCs, sent on connect,
	/// overwrite the map and difficulty defaults.
	/// </summary>
	void OnConnectedToServer()
	{
		networkReady = true;
		currentStatus = "Connected to Server";
		// Set defaults as roles are not yet assigned
		GameData.BoldrNetPlayer host = new GameData.BoldrNetPlayer ();
		host.connected = true;
		host.netPlayer = Network.connections [0];
		host.host = true;
		host.role = GameData.PLAYER_ROLE.ROLE_STRATEGY;
		host.team = Team.SIDE_A;
		host.id = 0;
		gameData.opposingRTSexists = true;
		gameData.players.Add (host);
		// Server initializes map and difficulty
		gameData.map = "DefaultMap3";
		gameData.difficulty = GameData.GAME_DIFFICULTY.EASY;
	}

	/// <summary>
	/// Drops the whole roster so the next connection rebuilds it.
	/// </summary>
	void OnDisconnectedFromServer()
	{
		networkReady = false;
		currentStatus = "Disconnected from Server";
		gameData.players.Clear ();
	}

	void OnFailedToConnect(NetworkConnectionError error)
	{
		Debug.Log("Could not connect to server: "+ error);
		currentStatus = "Failed to Connect to Server: " + error;
	}

	/// <summary>
	/// Server side: clears the leaver's buffered RPCs and network objects and finds its roster
	/// entry by NetworkPlayer. It then removes that entry by id on every peer, running the same
	/// PlayerDisconnected handler locally.
	/// </summary>
	void OnPlayerDisconnected(NetworkPlayer player)
	{
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
		// Find player internally, invalidate slot
		// Then, broadcast to all other players
		GameData.BoldrNetPlayer quittingPlayer = null;
		foreach (GameData.BoldrNetPlayer player2 in gameData.players) {
			if(player2.netPlayer == player)
			{
				quittingPlayer = player2;
			}
		}
		if (quittingPlayer != null) {
			networkView.RPC("PlayerDisconnected", RPCMode.Others, quittingPlayer.id);
			PlayerDisconnected (quittingPlayer.id);
		}
		currentStatus = "Player disconnected";
	}

	/// <summary>
	/// Server-side admission: once the roster holds three players, newcomers are refused. Otherwise
	/// the newcomer claims the first free slot in the order opposing strategy, friendly FPS,
	/// opposing FPS, so the first client gets role 0, team 1 and the second role 1, team 0. If all
	/// three flags are set, role and team stay -1.
	/// </summary>
	void OnPlayerConnected(NetworkPlayer player)
	{
		if (gameData.players.Count >= 3) {
			// Game probably already started or server is full, close connection without game being destroyed
			Network.CloseConnection (player, true);
			return;
		}
		currentStatus = "New Player Connected";
		// When gameData exists on server, generate a gameData.BoldrNetPlayer and append to list
		GameData.BoldrNetPlayer newPlayer = new GameData.BoldrNetPlayer ();
		newPlayer.connected = true;
		newPlayer.netPlayer = player;
		newPlayer.id = currID++;

		int role = -1;
		int team = -1;

		if(!gameData.opposingRTSexists)
		{
			role = 0;
			team = 1;
			gameData.opposingRTSexists = true;
			newPlayer.role = GameData.PLAYER_ROLE.ROLE_STRATEGY;
			newPlayer.team = Team.SIDE_B;
		}
		else if(!gameData.friendlyFPSexists)
		{
			role = 1;
			team = 0;
			gameData.friendlyFPSexists = true;
			newPlayer.role = GameData.PLAYER_ROLE.ROLE_FPS;
			newPlayer.team = Team.SIDE_A;
		}
		else if(!gameData.opposingFPSexists)
		{
			role = 1;
			team = 1;
			gameData.opposingFPSexists = true;
			newPlayer.role = GameData.PLAYER_ROLE.ROLE_FPS;
			newPlayer.team = Team.SIDE_B;
		}

		// Give this new player his role and team
		networkView.RPC("GiveNewPlayerRoleAndTeam", player, role, team, newPlayer.id);
		// Give this new player the role and team of all other players
		foreach (GameData.BoldrNetPlayer player2 in gameData.players) {
			networkView.RPC ("NewPlayerAdded", player, player2.role == GameData.PLAYER_ROLE.ROLE_STRATEGY ? 0 : 1, player2.team == Team.SIDE_A ? 0 : 1, player2.id);
		}
		
		gameData.players.Add (newPlayer);

		// Brings every client, the newcomer included, up to the current difficulty and map.
		networkView.RPC ("ChangeDifficulty", RPCMode.Others, diff);
		networkView.RPC ("ChangeMap", RPCMode.Others, gameData.map);

		// Inform all other players to likewise create an entry for this new player
		foreach (NetworkPlayer player2 in Network.connections) {
			if(player2 != player)
			{
				networkView.RPC("NewPlayerAdded", player2, role, team, newPlayer.id);
			}
		}
	}

	/// <summary>
	/// Loads the game scene; the server calls it directly, and clients receive it by RPC.
	/// </summary>
	[RPC]
	void StartGame()
	{
		Application.LoadLevel("MorganTestScene");
	}


	/// <summary>
	/// mine is 1 for the local echo and 0 for a received message, which picks the alignment.
	/// </summary>
	[RPC]
	void ApplyGlobalChatText(string str, int mine)
	{
		ChatEntry entry = new ChatEntry ();
		entry.sender = "Sender not implemented";
		entry.text = str;
		if (mine == 1) {
			entry.isMine = true;
				}
		else{
			entry.isMine = false;
		}
		entries.Add(entry);
		
		// Discards the oldest entry, so at most 50 are kept.
		if (entries.Count > 50)
			entries.RemoveAt(0);
		
		// Pushes the chat scroll view to its end so the new message is visible.
		scrollPosition.y = 1000000;
	}

	// Called when a new player has joined the game, in this class the server RPCs to New Player the roles and teams of all existing players
	[RPC]
	void GiveNewPlayerRoleAndTeam(int role, int team, int id)
	{
		// A role or team outside 0 and 1 disconnects this client and logs an error.
		switch (role) {
		case 0:
			gameData.playerRole = GameData.PLAYER_ROLE.ROLE_STRATEGY;
			break;
		case 1:
			gameData.playerRole = GameData.PLAYER_ROLE.ROLE_FPS;
			break;
		default:
			Network.Disconnect(200);
			Debug.LogError("Invalid role specified");
			break;
		}
		
		switch (team) {
		case 0:
			gameData.playerTeam = Team.SIDE_A;
			break;
		case 1:
			gameData.playerTeam = Team.SIDE_B;
			break;
		default:
			Network.Disconnect(200);
			Debug.LogError("Invalid team specified");
			break;
		}
		// Negative values, such as the -1 sent when no slot is free, leave the GUI indices
		// unchanged.
		if(role >= 0 && team >= 0) { this.role = role; this.team = team; }
		// Marks this player's own slot as friendly: role 0 is strategy and 1 is FPS.
		if(role == 0)
			gameData.friendlyRTSexists = true;
		else if(role == 1)
			gameData.friendlyFPSexists = true;
		// This id tags this player's later ChangeRoleAndTeam RPCs.
		gameData.id = id;
	}

	/// <summary>
	/// DefaultMap and DefaultMap1 both map to index 0. Any other name still sets gameData.map but
	/// leaves the map index as it was.
	/// </summary>
	[RPC]
	void ChangeMap(string newMap)
	{
		gameData.map = newMap;
		// Update map GUI accordingly
		switch (newMap) {
		case "DefaultMap":
		case "DefaultMap1":
			map = 0;
			break;
		case "DefaultMap2":
			map = 1;
			break;
		case "DefaultMap3":
			map = 2;
			break;
		}
	}
	
	/// <summary>
	/// Values outside 0 to 2 change neither diff nor gameData.difficulty.
	/// </summary>
	[RPC]
	void ChangeDifficulty(int newDiff)
	{
		// Update diff GUI accordingly
		switch (newDiff) {
		case 0:
			diff = 0;
			gameData.difficulty = GameData.GAME_DIFFICULTY.EASY;
			break;
		case 1:
			diff = 1;
			gameData.difficulty = GameData.GAME_DIFFICULTY.MEDIUM;
			break;
		case 2:
			diff = 2;
			gameData.difficulty = GameData.GAME_DIFFICULTY.HARD;
			break;
		}
	}

	/// <summary>
	/// Updates the roster entry with a matching id: newRole 0 means strategy and anything else FPS,
	/// and newTeam 0 means Side A and anything else Side B. An unknown id changes nothing.
	/// </summary>
	[RPC]
	void ChangeRoleAndTeam(int newRole, int oldRole, int newTeam, int oldTeam, int id)
	{
		foreach (GameData.BoldrNetPlayer player in gameData.players) {
			if (player.id == id) {
				player.role = (newRole == 0 ? GameData.PLAYER_ROLE.ROLE_STRATEGY : GameData.PLAYER_ROLE.ROLE_FPS);
				player.team = (newTeam == 0 ? Team.SIDE_A : Team.SIDE_B);
			}
		}
	}

	/// <summary>
	/// Adds a roster entry sent by the server and marks its slot from this peer's point of view,
	/// where team 0 is friendly.
	/// </summary>
	[RPC]
	void NewPlayerAdded(int role, int team, int id)
	{
		currentStatus = "New Player Connected";
		// All other players are informed a new player has been created and should insert into their player list
		GameData.BoldrNetPlayer newPlayer = new GameData.BoldrNetPlayer ();
		newPlayer.connected = true;
		newPlayer.host = false;
		newPlayer.id = id;

		if (team == 0) {
			newPlayer.team = Team.SIDE_A;
		} else if (team == 1) {
			newPlayer.team = Team.SIDE_B;
		} else {
			Debug.LogError("Invalid team specified for new player.");
		}

		if (role == 0) {
			newPlayer.role = GameData.PLAYER_ROLE.ROLE_STRATEGY;
		} else if (role == 1) {
			newPlayer.role = GameData.PLAYER_ROLE.ROLE_FPS;
		} else {
			Debug.LogError("Invalid role specified for new player.");
		}

		gameData.players.Add (newPlayer);
		if (role == 0 && team == 0) {
			gameData.friendlyRTSexists = true;
		} else if (role == 1 && team == 0) {
			gameData.friendlyFPSexists = true;
		} else if (role == 0 && team == 1) {
			gameData.opposingRTSexists = true;
		} else {
			gameData.opposingFPSexists = true;
				}
	}

	[RPC]
	void ValidGameData(bool ar, bool af, bool br, bool bf)
	{

	}
	
	/// <summary>
	/// Removes the entry with the given id, if there is one, then revalidates gameData.
	/// </summary>
	[RPC]
	void PlayerDisconnected(int id)
	{
		GameData.BoldrNetPlayer leftPlayer = null;
		foreach (GameData.BoldrNetPlayer player in gameData.players) {
			if(player.id == id)
			{
				leftPlayer = player;
			}
		}

		if (leftPlayer != null) {
			gameData.players.Remove(leftPlayer);
		}

		// In case the players connected prior to supplement, the game must be invalidated again
		gameData.Validate ();
	}
}
