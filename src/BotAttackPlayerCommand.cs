/*
 * Makes one bot attack a team's FPS player at its scheduled frame. The bot ID and the player's
 * team code travel as the two integers of CommandInt2, in that order.
 */
using UnityEngine;

public class BotAttackPlayerCommand : Command {
	
	public int attackerID; //Bot that is attacking the player
	public int playerTeam;
	MasterBotController botMaster;
	
	public BotAttackPlayerCommand(int _attackerID, int _playerTeam, MasterBotController _botMaster) {
		attackerID = _attackerID;
		playerTeam = _playerTeam;
		botMaster = _botMaster;
		
		type = CommandType.BotAttackPlayer;
	}
	
	public override void EnactCommand() {
		// A bot that no longer resolves by its ID makes the command do nothing, so late commands
		// for dead bots are harmless.
		if(botMaster.GetBot(attackerID) != null) {
			BotCombat attacker = (botMaster.GetBot(attackerID)).transform.GetComponent<BotCombat>();
			attacker.AttackPlayer(playerTeam);
		}
	}

	public override void Request (NetworkView netView)
	{
		netView.RPC ("CommandInt2",RPCMode.Server,(int)type, frame, attackerID, playerTeam);
	}
	
	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandInt2",RPCMode.Others,(int)type, frame, attackerID, playerTeam);
	}

}
