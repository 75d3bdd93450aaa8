/*
 * Spawns a bot for one team at a world position at the scheduled frame. Team and position travel
 * through CommandIntVec3, which MoveCommand also uses, and the type code tells the two apart.
 */
using UnityEngine;

public class SpawnBotCommand : Command {

	public int team;
	public Vector3 position;
	CommandList commandList;

	public SpawnBotCommand(int _team, Vector3 _position, CommandList _commandList) {
		team = _team;
		position = _position;
		commandList = _commandList;
		type = CommandType.SpawnBot;
	}
	
	public override void EnactCommand() {
		commandList.GetBotTeam ((Team)team).SpawnBotAtPosition (position);
	}

	public override void Request (NetworkView netView)
	{
		netView.RPC ("CommandIntVec3",RPCMode.Server,(int)type, frame, team, position);
	}
	
	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandIntVec3",RPCMode.Others,(int)type, frame, team, position);
	}
	
}
