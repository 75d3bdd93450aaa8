/*
 * Relays three remote procedure calls to the BotTeamController on the same GameObject, so another
 * machine can clear or change this team's spawn and target distributions without touching it
 * directly.
 */
using UnityEngine;

public class Remote_RTSPlayer : MonoBehaviour
{
	///clears all distributions
	[RPC]
	void ClearDistributions(NetworkViewID viewID)
	{
		BotTeamController teamController = transform.GetComponent<BotTeamController>();
		teamController.ClearDistributions();
	}
	
	[RPC]
	void UpdateRoomSpawn(NetworkViewID viewID, int roomID, int distribution)
	{
		BotTeamController teamController = transform.GetComponent<BotTeamController>();
		// AlterSpawnDistribution ignores unknown room IDs and issues no command when the queued
		// value already matches, so a repeated call sends nothing.
		teamController.AlterSpawnDistribution(roomID, distribution);
	}
	
	[RPC]
	void UpdateRoomTargets(NetworkViewID viewID, int roomID, int distribution)
	{
		BotTeamController teamController = transform.GetComponent<BotTeamController>();
		teamController.AlterTargetDistribution(roomID, distribution);
	}
}
