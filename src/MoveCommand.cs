/*
 * Moves one bot toward a ground position at its scheduled frame. The bot ID and the position
 * travel through CommandIntVec3.
 */
using UnityEngine;

//Bot Commands
public class MoveCommand : Command {
	
	public int botID;
	public Vector3 position; //World space position, as XYZ for zeroed Y
	MasterBotController botMaster;
	
	public MoveCommand(int _botID, Vector3 _position, MasterBotController _botMaster) {
		botID = _botID;
		position = _position;
		botMaster = _botMaster;
		
		type = CommandType.MoveBot;
	}
	
	public override void EnactCommand() {
		//Make sure bot is not dead
		SimpleBot testBot = botMaster.GetBot(botID);
		// A bot that no longer resolves by its ID is skipped. The Y of position is ignored: x and
		// z become the 2D target, and the bot always turns to face it.
		if(testBot) {
			testBot.MoveToTarget(new Vector2(position.x,position.z),true);
		}
	}

	public override void Request (NetworkView netView)
	{
		netView.RPC ("CommandIntVec3",RPCMode.Server,(int)type, frame, botID, position);
	}

	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandIntVec3",RPCMode.Others,(int)type, frame, botID, position);
	}

}
