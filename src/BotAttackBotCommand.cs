/*
 * Makes one bot attack another at its scheduled network frame. The attacker and target IDs travel
 * as the two integers of a CommandInt2 call, from client to server on Request and from server to
 * the other peers on Accept.
 */
using UnityEngine;

public class BotAttackBotCommand : Command {
	
	public int attackerID; //Bot that is attacking other bot
	public int targetID;
	MasterBotController botMaster;
	
	public BotAttackBotCommand(int _attackerID, int _targetID, MasterBotController _botMaster) {
		attackerID = _attackerID;
		targetID = _targetID;
		botMaster = _botMaster;
		
		type = CommandType.BotAttackBot;
	}
	
	public override void EnactCommand() {
		// Both IDs must still resolve to bots; if either bot is gone by the enacting frame, the
		// attack is dropped.
		if(botMaster.GetBot(attackerID) && botMaster.GetBot(targetID)) {
			BotCombat attacker = (botMaster.GetBot(attackerID)).transform.GetComponent<BotCombat>();
			attacker.AttackBot(targetID);
		}
	}

	public override void Request (NetworkView netView)
	{
		netView.RPC ("CommandInt2",RPCMode.Server,(int)type, frame, attackerID, targetID);
	}
	
	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandInt2",RPCMode.Others,(int)type, frame, attackerID, targetID);
	}

}
