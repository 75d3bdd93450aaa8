/*
 * Starts a new turn on every peer that enacts it: each bot team controller in the scene spawns a
 * wave, then the scene's command list resets its turn timer so the next turn event can fire again.
 * It is sent only by the server, through the payload-free CommandVoid call.
 */
using UnityEngine;

public class BeginTurnCommand : Command {

	CommandList commandList;

	public BeginTurnCommand(CommandList _commandList) {
		type = CommandType.BeginTurn;
	}

	public override void EnactCommand ()
	{
		BotTeamController[] teamControllers = UnityEngine.Object.FindObjectsOfType (typeof(BotTeamController)) as BotTeamController[];
		foreach(BotTeamController teamController in teamControllers) {
			Debug.Log ("Spawning Bot Wave");
			teamController.SpawnBotWave();
		}

		CommandList commandList = UnityEngine.Object.FindObjectOfType (typeof(CommandList)) as CommandList;
		Debug.Log ("Resetting Turn Timer");
		commandList.ResetTurnTimer ();
	}

	public override void Request (NetworkView netView)
	{
		Debug.LogError ("BeginTurnCommand is only sent by the server and should never be requested");
	}

	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandVoid",RPCMode.Others,(int)type, frame);
	}

}
