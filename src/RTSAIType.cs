using UnityEngine;


/// <summary>
/// SINGLE_SPREAD_FUSION has no comment of its own beside it.
/// </summary>
public enum RTSAIType 
{
	SINGLE_TARGET, //One target for all troops
	SPREAD_TARGET, //Each troop gets a target
	SINGLE_SPREAD_FUSION
}
