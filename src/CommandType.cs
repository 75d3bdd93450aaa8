/*
 * Lists the kinds of game command, each with a fixed integer value from 0 to 13.
 */
using UnityEngine;



public enum CommandType 
{
	BeginTurn = 0,
	SetTargetDistribution = 1,
	SetSpawnDistribution = 2,
	ClearDistributions = 3,
	PlayerUpdateTransform = 4,
	SpawnBot = 5,
	MoveBot = 6,
	BotAttackBot = 7,
	BotAttackPlayer = 8,
	PlayerAttackBot = 9,
	PlayerAttackPlayer = 10,
	FireAndHit = 11,
	FireAndMiss = 12,
	NoType = 13,
}
