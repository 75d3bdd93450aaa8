using UnityEngine;
using System.Collections.Generic;

public class GameData : MonoBehaviour {
    public enum GAME_MODE {SINGLE_PLAYER, MULTI_PLAYER, NO_MODE};
    public enum GAME_DIFFICULTY {EASY, MEDIUM, HARD, NO_DIFFICULTY};
    public enum HOSTING_CHOICE { UNINITIALIZED, JOIN, HOST };
    public enum PLAYER_ROLE { ROLE_NONE, ROLE_FPS, ROLE_STRATEGY };

    /*  Originally considered a struct, but things broke wildly
     * since the struct isn't considered a live data type by Unity.
     * 
     * Makes literal structural sense that it became a class,
     * and shouldn't have been a struct. */
    public class BoldrNetPlayer {
        public NetworkPlayer netPlayer;
        public bool connected;
        public string name = "Remote Player";
        public int id = -1;
        public Team team;
        public GameData.PLAYER_ROLE role;
        public bool host;
    }

    public GAME_MODE mode = GAME_MODE.NO_MODE;
	public Team playerTeam;
    public PLAYER_ROLE playerRole;

    public string playerName = "Local Player";
    public GAME_DIFFICULTY difficulty = GAME_DIFFICULTY.NO_DIFFICULTY;
    public string map = string.Empty;

    // Connections
    public int id = -1;
    /// <summary>
    /// The 3 is only an initial capacity; the list can still grow past it.
    /// </summary>
    public List<BoldrNetPlayer> players = new List<BoldrNetPlayer>(3); // Notably 1 larger than a team

    public FPSPlayerStatus fpsPlayerA, fpsPlayerB;

    // Run time use only
    public bool opposingRTSexists = false, opposingFPSexists = false;
    public bool friendlyRTSexists = false, friendlyFPSexists = false;
    public HOSTING_CHOICE host = HOSTING_CHOICE.UNINITIALIZED;

    void Start() {
        // Keeps match setup alive across scene loads. Because it runs in Start, it does not take
        // effect on the first frame.
        DontDestroyOnLoad(this);
    }

    public void ClearNetworkData() {
        opposingFPSexists = false;
        opposingRTSexists = false;
        friendlyFPSexists = false;
        friendlyRTSexists = false;
    }

    /* BoldrNetPlayer-based players being data kept about a player server-side.
     * FPSPlayerStatus-based players being references to actual objects in the game
     */
    public void Validate() {
        friendlyFPSexists = false;
        friendlyRTSexists = false;
        opposingFPSexists = false;
        opposingRTSexists = false;

        foreach (BoldrNetPlayer nPlayer in players) {
            if (nPlayer.team == playerTeam) {
                if (nPlayer.role == PLAYER_ROLE.ROLE_STRATEGY) {
                    friendlyRTSexists = true;
                } else if (nPlayer.role == PLAYER_ROLE.ROLE_FPS) {
                    friendlyFPSexists = true;
                }
            } else {
                if (nPlayer.role == PLAYER_ROLE.ROLE_STRATEGY) {
                    opposingRTSexists = true;
                } else if (nPlayer.role == PLAYER_ROLE.ROLE_FPS) {
                    opposingFPSexists = true;
                }
            }
        }
        // self

        if (playerRole == PLAYER_ROLE.ROLE_STRATEGY) {
            friendlyRTSexists = true;
        } else if (playerRole == PLAYER_ROLE.ROLE_FPS) {
            friendlyFPSexists = true;
        }
    }
}
