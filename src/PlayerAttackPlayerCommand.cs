/*
 * Makes one FPS player damage the other. Only the attacker's team code is sent, because the target
 * is always the opposite player.
 */
using UnityEngine;

public class PlayerAttackPlayerCommand : Command {

	public int team;
	public FPSPlayerStatus attacker;
	public FPSPlayerStatus target;

	public PlayerAttackPlayerCommand(int _team, GameData _gameData) {
		team = _team;

		// Team 1 attacks player B and team 2 attacks player A. Other codes are logged and leave
		// both players unset.
		if (team == 1) {
			attacker = _gameData.fpsPlayerA;
			target = _gameData.fpsPlayerB;
		} else if (team == 2) {
			attacker = _gameData.fpsPlayerB;
			target = _gameData.fpsPlayerA;
		} else {
			Debug.LogError ("Error: team is ''"+team+"'");
		}

		type = CommandType.PlayerAttackPlayer;
	}
	
	public override void EnactCommand() {
		//Make sure target player is not dead
		if (target.Alive()) {
			target.DamagePlayer(99);
		}
	}
	
	public override void Request (NetworkView netView)
	{
		netView.RPC ("CommandInt",RPCMode.Server,(int)type, frame, team);
	}
	
	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandInt",RPCMode.Others,(int)type, frame, team);
	}
}
