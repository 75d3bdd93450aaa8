/*
 * Drives a computer-controlled team by rewriting its BotTeamController's spawn and target
 * percentages every few seconds. Update counts down a timer and, when it expires, runs one of
 * three strategies chosen by AItype. Each strategy reads room ownership from the RoomSystem,
 * requests a clear of all distributions, then spreads spawning evenly over owned rooms and splits
 * the attack share over rooms to take. Single-target and fusion modes share attackOne_targetRoom,
 * keeping one focus room across decisions until this team captures it.
 */
using UnityEngine;
using System.Collections.Generic;


public class SimpleAI_RTSPlayer : MonoBehaviour
{
	/// <summary>
	/// Seconds between decisions; decisionTimer_ counts down from this value.
	/// </summary>
	public float decisionTime_ = 8.0f; //Makes decisions every 8 seconds
	private float decisionTimer_;
	/// <summary>
	/// Passed as the attack share to the single and spread strategies; defensivePercent is the
	/// share kept on owned rooms.
	/// </summary>
	public float offensivePercent = 80.0f;
    public Team friendlyTeam_;
    public Team enemyTeam_;
    /// <summary>
    /// Used only by the fusion strategy: the first is split over every room to attack, the second
    /// is added on top for the focus room.
    /// </summary>
    public float  spreadOffsensivePercent = 45.0f;
    public float  singleOffsensivePercent = 55.0f;

	public RTSAIType AItype;
	public float defensivePercent = 0.0f;

	public RoomSystem roomSystem_;

	private Room attackOne_targetRoom;

	// Use this for initialization
	void Start ()
	{
		decisionTimer_ = decisionTime_;
	}
	
	// Update is called once per frame
	void Update ()
	{
		decisionTimer_ -= Time.deltaTime;

		if(decisionTimer_ < 0.0f)
		{
			// An AItype matching no case makes no change, but the timer below is still reset.
			switch(AItype)
			{
				case RTSAIType.SINGLE_TARGET:
				AttackOneUpdate(defensivePercent, offensivePercent);
				break;
				
				case RTSAIType.SPREAD_TARGET:
				SpreadAttackUpdate(defensivePercent, offensivePercent);
				break;
				
				case RTSAIType.SINGLE_SPREAD_FUSION:
				AttackFusionUpdate();
				break;
			}
			decisionTimer_ = decisionTime_;
		}
	}
    
    void SpreadAttackUpdate(float defendPercent, float attackPercent)
	{
		// Friendly and attack lists never overlap, because a room has one controller_, so the
		// target percentages set below never overwrite each other.
		List<Room> friendlyRooms = roomSystem_.GetControlledRooms(friendlyTeam_);
		List<Room> toAttack      = roomSystem_.GetControlledRooms(enemyTeam_);
		
		List<Room> emptyRooms = roomSystem_.GetControlledRooms(Team.NO_TEAM);
		toAttack.AddRange(emptyRooms);
		
		// The clear is requested before the new values, so rooms missing from this decision are
		// left at zero.
		transform.GetComponent<BotTeamController>().ClearDistributions();

		if(friendlyRooms.Count == 0 || toAttack.Count == 0)
			return;
		
		/* Make all rooms spawn equally */
		int spawnPercent = Mathf.FloorToInt(100.0f / friendlyRooms.Count);
		foreach(Room room in friendlyRooms)
		{
            transform.GetComponent<BotTeamController>().AlterSpawnDistribution(room.GetRoomID(), spawnPercent);
		}
		
		// With attackPercent 80 and 3 rooms to attack, each gets 26, totalling 78.
		int targetPercent = Mathf.FloorToInt(attackPercent / toAttack.Count);
		foreach(Room room in toAttack)
		{
            transform.GetComponent<BotTeamController>().AlterTargetDistribution(room.GetRoomID(), targetPercent);
		}
		
		targetPercent = Mathf.FloorToInt(defendPercent / friendlyRooms.Count);
		foreach(Room room in friendlyRooms)
		{
            transform.GetComponent<BotTeamController>().AlterTargetDistribution(room.GetRoomID(), targetPercent);
		}
	}
	
	void AttackOneUpdate(float defensePercent, float attackPercent)
	{
		List<Room> friendlyRooms = roomSystem_.GetControlledRooms(friendlyTeam_);
		List<Room> toAttack      = roomSystem_.GetControlledRooms(enemyTeam_);
		
		List<Room> emptyRooms = roomSystem_.GetControlledRooms(Team.NO_TEAM);
		toAttack.AddRange(emptyRooms);
		
		transform.GetComponent<BotTeamController>().ClearDistributions();
		
		/* Make all rooms spawn equally */
		int spawnPercent = Mathf.FloorToInt(100.0f / friendlyRooms.Count);
		foreach(Room room in friendlyRooms)
		{
            transform.GetComponent<BotTeamController>().AlterSpawnDistribution(room.GetRoomID(), spawnPercent);
		}
		
		/* Reset targets whenever there is no target yet or
		 * the attacked room has been conquered */
		if(attackOne_targetRoom == null || attackOne_targetRoom.controller_ == friendlyTeam_)
		{
			if(toAttack.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, toAttack.Count);
				attackOne_targetRoom = toAttack[index];
			}
		}
		

		// The target stays null until some room has been there to attack.
		if(attackOne_targetRoom != null)
			transform.GetComponent<BotTeamController>().AlterTargetDistribution(attackOne_targetRoom.GetRoomID(), Mathf.FloorToInt(attackPercent));

		int targetPercent = Mathf.FloorToInt(defensePercent / friendlyRooms.Count);
		foreach(Room room in friendlyRooms)
		{
            transform.GetComponent<BotTeamController>().AlterTargetDistribution(room.GetRoomID(), targetPercent);
		}
	}
	
	void AttackFusionUpdate()
	{
		List<Room> friendlyRooms = roomSystem_.GetControlledRooms(friendlyTeam_);
		List<Room> controlledByEnemy      = roomSystem_.GetControlledRooms(enemyTeam_);
		
		// Unlike the other strategies, toAttack is built as a copy, so controlledByEnemy stays
		// enemy-only for picking the focus room.
		List<Room> notControlled = roomSystem_.GetControlledRooms(Team.NO_TEAM);
		
		List<Room> toAttack = new List<Room>(controlledByEnemy);
		toAttack.AddRange(notControlled);
		
		transform.GetComponent<BotTeamController>().ClearDistributions();
		
		// The early return needs an enemy-held room, so the focus room drawn below from
		// controlledByEnemy is set before it is used.
		if(friendlyRooms.Count == 0 || controlledByEnemy.Count == 0)
			return;
		
		/* Make all rooms spawn equally */
		int spawnPercent = Mathf.FloorToInt(100.0f / friendlyRooms.Count);
		foreach(Room room in friendlyRooms)
		{
            transform.GetComponent<BotTeamController>().AlterSpawnDistribution(room.GetRoomID(), spawnPercent);
		}
		
		/* Reset targets whenever there is no target yet or
		 * the attacked room has been conquered */
		if(attackOne_targetRoom == null || attackOne_targetRoom.controller_ == friendlyTeam_)
		{
			if(controlledByEnemy.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, controlledByEnemy.Count);
				attackOne_targetRoom = controlledByEnemy[index];
			}
		}

		int targetPercent = Mathf.FloorToInt(spreadOffsensivePercent / toAttack.Count);
		foreach(Room room in toAttack)
		{
			// The focus room is skipped here and set once below, so its spread share is not sent
			// twice.
			if(room == attackOne_targetRoom)
				continue;
				
            transform.GetComponent<BotTeamController>().
				AlterTargetDistribution(room.GetRoomID(), targetPercent);
		}
		
		// Example: spread 45 over 5 rooms gives 9 each; the focus room gets 55 + 9 = 64, and 4 × 9
		// + 64 = 100.
		transform.GetComponent<BotTeamController>().
				AlterTargetDistribution(attackOne_targetRoom.GetRoomID(), 
					Mathf.FloorToInt(singleOffsensivePercent + targetPercent));
		
		// This reads the defensivePercent field directly, not a parameter as the other strategies
		// do.
		targetPercent = Mathf.FloorToInt(defensivePercent / friendlyRooms.Count);
		foreach(Room room in friendlyRooms)
		{
            transform.GetComponent<BotTeamController>().AlterTargetDistribution(room.GetRoomID(), targetPercent);
		}
	}
}
