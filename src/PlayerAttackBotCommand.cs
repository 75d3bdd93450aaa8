/*
 * Applies a player's hit to a bot at its scheduled frame and raises that player's kill event on
 * the GUI when DamageBot returns true. The player's team and the target ID go as CommandInt2's two
 * integers.
 */
using UnityEngine;

public class PlayerAttackBotCommand : Command {

	public int playerTeam;
	public int targetID;
	FPSPlayerStatus player;
	MasterBotController botController;

	public PlayerAttackBotCommand(int _playerTeam, int _targetID, GameData _gameData, MasterBotController _botController) {
		type = CommandType.PlayerAttackBot;
		playerTeam = _playerTeam;
		targetID = _targetID;
		botController = _botController;

		// Team code 1 selects player A and 2 selects player B. Any other value is logged and
		// leaves player unset.
		if(playerTeam == 1) {
			player = _gameData.fpsPlayerA;
		}
		else if(playerTeam == 2) {
			player = _gameData.fpsPlayerB;
		}
		else {
			Debug.LogError("Error: team is ''"+playerTeam+"'");
		}
	}

	public override void EnactCommand ()
	{
		if(botController.GetBot(targetID)) {
			BotCombat bot = botController.GetBot(targetID).GetComponent<BotCombat>();
			if(bot.DamageBot()) {
				player.TriggerGUIBotKillEvent();
			}
		}
	}

	public override void Request (NetworkView netView)
	{
		netView.RPC ("CommandInt2",RPCMode.Server,(int)type, frame, playerTeam, targetID);
	}
	
	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandInt2",RPCMode.Others,(int)type, frame, playerTeam, targetID);
	}

}
