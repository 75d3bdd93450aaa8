/*
 * Zeroes every distribution of one team's bot controller at the scheduled frame. The team travels
 * as the single integer of CommandInt and is cast back to the Team enum when the command is
 * enacted.
 */
using UnityEngine;

public class ClearDistributionsCommand : Command {

	public int team;
	CommandList commandList;

	public ClearDistributionsCommand(int _team, CommandList _commandList) {
		team = _team;
		commandList = _commandList;
		type = CommandType.ClearDistributions;
	}

	public override void EnactCommand() {
		commandList.GetBotTeam ((Team)team).ZeroAllDistributions ();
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
