/*
 * Sets one room's spawn percentage for one team's controller at the scheduled frame. Team, room ID
 * and percent are sent in that order as CommandInt3's three integers, which matches the handler's
 * argument order.
 */
using UnityEngine;

public class SetSpawnDistributionCommand : Command {

	public int team;
	public int roomID;
	public int spawnPercent;
	CommandList commandList;

	public SetSpawnDistributionCommand(int _team, int _roomID, int _spawnPercent, CommandList _commandList) {
		team = _team;
		roomID = _roomID;
		spawnPercent = _spawnPercent;
		commandList = _commandList;
		type = CommandType.SetSpawnDistribution;
	}
	
	public override void EnactCommand() {
		commandList.GetBotTeam ((Team)team).SetSpawnDistribution (roomID, spawnPercent);
	}
	
	public override void Request (NetworkView netView)
	{
		netView.RPC ("CommandInt3",RPCMode.Server,(int)type, frame, team, roomID, spawnPercent);
	}
	
	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandInt3",RPCMode.Others,(int)type, frame, team, roomID, spawnPercent);
	}

}
