/*
 * Holds the team and the attacker and target IDs of a missed shot. Enacting it changes nothing,
 * and its Request and Accept only log errors.
 */
using UnityEngine;

//Bot Commands
public class MissCommand : Command {

	public int team;
	public int attackerID;
	public int targetID;
	
	public MissCommand() {
		type = CommandType.FireAndMiss;
	}
	
	//Nothing interesting here, it's just for animation
	public override void EnactCommand() {}

	public override void Request (NetworkView netView)
	{
		Debug.LogError ("MissCommand is only sent by the server and should never be requested");
	}
	
	public override void Accept (NetworkView netView)
	{
		Debug.LogError ("Not implementation yet");
	}
}
