using UnityEngine;

//Team Side
public enum Team {
	SIDE_A = 1,
	SIDE_B = 2
};

public enum CommandType {
	BeginTurn,
	SetTargetDistribution,
	SetSpawnDistribution,
	ClearDistributions,
	SpawnBot,

	MoveBot,
	PlayerAttackPlayer,
	PlayerAttackBot,
	PlayerUpdateTransform,
	PlayerColourChange,
	BotAttackBot,
	BotAttackPlayer,
	FireAndMiss,

	NoType
}
