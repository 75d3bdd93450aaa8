/*
 * Sets one room's target percentage for one team's controller at the scheduled frame. The team
 * integer is cast to Team and resolved through GetBotTeam on the enacting peer's own command list.
 */
using UnityEngine;

//Distribution Commands
public class SetTargetDistributionCommand : Command {

	public int team;
	public int roomID;
	public int targetPercent;
	CommandList commandList;

	public SetTargetDistributionCommand(int _team, int _roomID, int _targetPercent, CommandList _commandList) {
		team = _team;
		roomID = _roomID;
		targetPercent = _targetPercent;
		commandList = _commandList;
		type = CommandType.SetTargetDistribution;
	}
	
	public override void EnactCommand() {
		commandList.GetBotTeam ((Team)team).SetTargetDistribution (roomID, targetPercent);
	}

	public override void Request (NetworkView netView)
	{
		netView.RPC ("CommandInt3",RPCMode.Server,(int)type, frame, team, roomID, targetPercent);
	}

	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandInt3",RPCMode.Others,(int)type, frame, team, roomID, targetPercent);
	}

}
