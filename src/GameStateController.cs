/*
 * Sets up a match on this peer. It adds the server or client command list to its own game object
 * and wires that list into every team controller, both FPS players and the room system, then marks
 * the game as started for GameRunning. StartGameState needs the team controllers, GameData and
 * RoomSystem already in the scene, because it looks them up and uses them directly.
 */
using UnityEngine;

public class GameStateController : MonoBehaviour {

	public BotTeamController teamA;
	public BotTeamController teamB;
	public MasterBotController botMaster;

	public bool gameStarted = false;

	public bool GameRunning() {
		return gameStarted;
	}

	public void StartGameState(bool isServer) {

		CommandList commandList;

		//Start the correct command list script based on if the game is a hosted game 
		if (isServer) {
			commandList = gameObject.AddComponent<MasterCommandList>();
		} else {
			commandList = gameObject.AddComponent<ClientCommandList>();
		}

		BotTeamController[] teamControllers = FindObjectsOfType (typeof(BotTeamController)) as BotTeamController[];
		foreach(BotTeamController teamController in teamControllers)
		{
			teamController.commandList_ = commandList;
			teamController.PrepareBotTeamForPlay(); //Start the game for the entry point
		}

		commandList.teamA = teamA;
		commandList.teamB = teamB;
		commandList.botMaster = botMaster;
		commandList.gameData = FindObjectOfType (typeof(GameData)) as GameData;

		//Set the correct syncedPlayer attribute of commandList based on what team the current client plays on
		//and whether the FPSPlayer they control is remote in the current room (should always be non-remote if the game is not a hosted game)
		if (commandList.gameData.playerTeam == Team.SIDE_A) {
			// The player's own FPS player becomes the synced, locally driven one when it is not
			// remote or when no friendly FPS player exists. Otherwise syncedPlayer stays unset, so
			// SyncPlayerTransform sends nothing, and networkControlled is left unchanged.
			if(!commandList.gameData.fpsPlayerA.remote || !commandList.gameData.friendlyFPSexists) {
				commandList.syncedPlayer = commandList.gameData.fpsPlayerA;
				commandList.gameData.fpsPlayerA.networkControlled = false;
			}
		} else if (commandList.gameData.playerTeam == Team.SIDE_B) {
			if(!commandList.gameData.fpsPlayerB.remote || !commandList.gameData.friendlyFPSexists) {
				commandList.syncedPlayer = commandList.gameData.fpsPlayerB;
				commandList.gameData.fpsPlayerB.networkControlled = false;
			}
		} else {
			Debug.LogError ("The Team '"+commandList.gameData.playerTeam+"' is not valid");
		}

		commandList.gameData.fpsPlayerA.commandList = commandList;
		commandList.gameData.fpsPlayerB.commandList = commandList;




		RoomSystem rs = FindObjectOfType (typeof(RoomSystem)) as RoomSystem;
		rs.PrepareRoomSystemForPlay ();
		
		// After the room system is prepared, each team controller is linked to its side's FPS
		// player. A team value other than SIDE_A or SIDE_B gets no player.
		foreach(BotTeamController teamController in teamControllers)
		{
			if (teamController.team_ == Team.SIDE_A) {
				teamController.player_ = commandList.gameData.fpsPlayerA;
			} else if(teamController.team_ == Team.SIDE_B) {
				teamController.player_ = commandList.gameData.fpsPlayerB;
			}
		}

		gameStarted = true;
	}
}
