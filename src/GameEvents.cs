/*
 * Watches a running match for its end. Start finds the two team controllers, picking the friendly
 * one by the player's team in GameData. While currGameState is PLAYING, Update checks both sides
 * each frame: a side with no controlled rooms and no bot supply left has lost, and the matching
 * lose or win screen is shown.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour {

	public BotTeamController friendlyController;
	public BotTeamController enemyController;
	public RoomSystem roomSystem;
	public PauseMenu pauseMenu;

	public enum GameState {
		NOT_PLAYING, //Nothing
		PLAYING, //Bots are battling or one side is up, but doing nothing, supplies are not depleted
		WIN, //Enemy Army is Destroyed
		LOSE //Friendly Army is destroyed
	};
	public GameState currGameState;

	// Use this for initialization
	void Start () {
		GameData gd = FindObjectOfType (typeof(GameData)) as GameData;
		roomSystem = FindObjectOfType (typeof(RoomSystem)) as RoomSystem;
		pauseMenu = FindObjectOfType (typeof(PauseMenu)) as PauseMenu;
		BotTeamController[] teamControllers = FindObjectsOfType (typeof(BotTeamController)) as BotTeamController[];
		// Without GameData, the first and last controllers found are used, and they are the same
		// controller if only one exists.
		if(gd==null) {
			friendlyController = teamControllers[0];
			enemyController = teamControllers[teamControllers.Length-1];
		}
		else {
			foreach(BotTeamController teamController in teamControllers) {
				if(teamController.team_ == gd.playerTeam) {
					friendlyController = teamController;
				}
				else {
					enemyController = teamController;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (currGameState == GameState.PLAYING) {
			if (roomSystem.GetControlledRooms(friendlyController.team_).Count <= 0 && friendlyController.botSupply_ <= 0) {
				pauseMenu.ActivateLoseScreen();
				currGameState = GameState.LOSE;
			}
			if (roomSystem.GetControlledRooms(enemyController.team_).Count <= 0 && enemyController.botSupply_ <= 0) {
				pauseMenu.ActivateWinScreen();
				currGameState = GameState.WIN;
			}
		}
	}
}
