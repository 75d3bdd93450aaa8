using UnityEngine;
using System.Collections.Generic;

/// Manages bots in the game, and spawning.
public class BotTeamController : MonoBehaviour
{
	public Entity botPrefab_;
	public Team team_;
	public Material material_;
	public Material flashMaterial_;

	public BotTeamController enemyTeam_;
	public FPSPlayerStatus player_;
    
    public MasterBotController botController_;

	/// <summary>
	/// LoseRoom and GainRoom add or subtract this from botsPerWave_.
	/// </summary>
	public int bonusPerRoom_ = 1; //how many bots get added when we have a new room
	
	/* Order: Spawn Distribution */
	private Dictionary<int, int> spawnDistribution_ = new Dictionary<int, int>();
	/// <summary>
	/// Keyed by room ID; values are percentages of botSupply_ that should be sent to each room.
	/// </summary>
	private Dictionary<int, int> targetDistribution_ = new Dictionary<int, int>();
	
	/* used to transfer commands to the server
	 * First value is the room influenced
	 * Second value is what the new value should be*/
	private Dictionary<int, int> queuedSpawnDistribution_ = new Dictionary<int, int>();
	private Dictionary<int, int> queuedTargetDistribution_ = new Dictionary<int, int>();
		
	public int maxBots = 300;
	public float spawnCounter;
	
	/// <summary>
	/// spawnSupply_ is 100 minus the sum of spawnDistribution_, so it is the unassigned spawn
	/// percentage.
	/// </summary>
	private int spawnSupply_ = 100; //This is in percent
	public int botsPerWave_ = 2;
	/// <summary>
	/// targetSupply_ is 100 minus the sum of targetDistribution_.
	/// </summary>
	private int targetSupply_ = 100; //This is in percent
	public int botSupply_; // how many bots this team controls
	public List<int> rooms_; // the rooms this team controls

	public CommandList commandList_;
	
	/* Order: Bots */
	Dictionary<int, List<SimpleBot>> bots_ = new Dictionary<int, List<SimpleBot>>();
	
	/* Non dedicated bots */
	List<SimpleBot> undedicatedBots_ = new List<SimpleBot>();
	
	/* dead bots */
	List<SimpleBot> deadBots_ = new List<SimpleBot>();
	
	/* room system info*/
	public RoomSystem roomSystem_;

	// Use this for initialization
	void Start ()
	{
        botController_ = FindObjectOfType(typeof(MasterBotController)) as MasterBotController;
	}
	
	/// <summary>
	/// Has to run before any distribution call, since those dictionaries only hold the room IDs
	/// filled in here.
	/// </summary>
	public void PrepareBotTeamForPlay()
	{
		roomSystem_ = FindObjectOfType(typeof(RoomSystem)) as RoomSystem;
		
		// IDs run from 0 to GetRoomCount() - 1; any other ID fails the ContainsKey checks
		// below.
		for(int i = 0; i < roomSystem_.GetRoomCount(); i++)
		{
			spawnDistribution_[i] = 0;
			targetDistribution_[i] = 0;
			
			queuedSpawnDistribution_[i] = 0;
			queuedTargetDistribution_[i] = 0;
			
			bots_[i] = new List<SimpleBot>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Dead bots are dropped before orders are rebalanced, so a destroyed bot is never
		// reassigned.
		UnregisterDeadBots();
		
		UpdateBotTargetOrders();
	}
	
	/// Clears all spawn and target distributions to 0
	public void ClearDistributions()
	{
		// Only requests a command; the distributions are zeroed when that command runs
		// ZeroAllDistributions.
		commandList_.RequestCommand(new ClearDistributionsCommand((int)team_, commandList_));
	}
	
	public void ZeroAllDistributions()
	{
		for(int i = 0; i < roomSystem_.GetRoomCount(); i++)
		{
			spawnDistribution_[i] = 0;
			targetDistribution_[i] = 0;

			queuedSpawnDistribution_[i] = 0;
			queuedTargetDistribution_[i] = 0;
		}
		// With every room at 0, the whole 100% is free to assign again.
		spawnSupply_ = 100;
		targetSupply_ = 100;
	}
	
	/// <summary>
	/// The room argument is not used, so every bot on the team is searched.
	/// </summary>
	public SimpleBot GetClosestBot(Room room, Vector3 position, out float distance)
	{
		SimpleBot closest = null;
		distance = Mathf.Infinity;

		foreach(KeyValuePair<int, List<SimpleBot>> roomEntry in bots_)
		{
			foreach(SimpleBot bot in roomEntry.Value)
			{
				// Squared distances are compared inside the loops, and only the winner is rooted
				// at the end.
				float dist = Vector3.SqrMagnitude(position - bot.transform.position);
				
				if(dist < distance)
				{
					closest = bot;
					distance = dist;
				}
			}
		}
		
		foreach(SimpleBot bot in undedicatedBots_)
		{
			float dist = Vector3.SqrMagnitude(position - bot.transform.position);
			
			if(dist < distance)
			{
				closest = bot;
				distance = dist;
			}
		}
		// With no bots this leaves distance at infinity and returns null.
		distance = Mathf.Sqrt(distance);

		return closest;
	}
	
	
	public int GetRemainingSpawnSupply()
	{
		return spawnSupply_;
	}
	
	public int GetRemainingTargetSupply()
	{
		return targetSupply_;
	}
	
	/// <summary>
	/// The most this room can be given: the free supply plus whatever it already holds.
	/// </summary>
	public int MaximumSpawnSupplyForRoom(int room)
	{
		return spawnSupply_ + spawnDistribution_[room];
	}
	
	public int MaximumTargetSupplyForRoom(int room)
	{
		return targetSupply_ + targetDistribution_[room];
	}
	
	/// request that an upcoming command get sent to server.
	public bool AlterTargetDistribution(int roomID, int percentage)
	{
		if(!queuedTargetDistribution_.ContainsKey(roomID))
			return false;
		
		// A percentage equal to the last queued value is reported as success and sends nothing.
		if(queuedTargetDistribution_[roomID] == percentage)
			return true;
		
		queuedTargetDistribution_[roomID] = percentage;
		commandList_.RequestCommand(new SetTargetDistributionCommand((int)team_, roomID, percentage, commandList_));
		return true;
	}
	
	/// request that an upcoming command get sent to server.
	public bool AlterSpawnDistribution(int roomID, int percentage)
	{
		if(!queuedSpawnDistribution_.ContainsKey(roomID))
			return false;
		
		if(queuedSpawnDistribution_[roomID] == percentage)
			return true;
		
		queuedSpawnDistribution_[roomID] = percentage;
		commandList_.RequestCommand(new SetSpawnDistributionCommand((int)team_, roomID, percentage, commandList_));
		
		return true;
	}
	
	/// set the target distribution.
	public bool SetTargetDistribution(int roomID, int percentage)
	{		
		if(!targetDistribution_.ContainsKey(roomID))
		{
			Debug.LogError("Error: Command percentage being set for unknown room " + roomID);
			return false;
		}
		
		if(percentage < 0)
		{
			Debug.LogError("Error: Command percentage being set to " + percentage + " for room " + roomID);
			return false;
		}
		
		// Only the difference counts against the free supply; lowering a room gives a negative
		// difference and always passes.
		if((percentage - targetDistribution_[roomID]) <= GetRemainingTargetSupply())
		{
			// Example: room at 20, free 30, new value 50: the difference of 30 fits, and free
			// supply drops to 0.
			targetSupply_ -= (percentage - targetDistribution_[roomID]);
			targetDistribution_[roomID] = percentage;
			return true;
		}
		else
		{
			Debug.LogError("Error: Attempting to set total command percentage above 100% (" + percentage + ") in room " + roomID);
		}
		
		return false;
	}
	
	/// set the spawn distribution.
	public bool SetSpawnDistribution(int roomID, int percentage)
	{
		if(!spawnDistribution_.ContainsKey(roomID))
		{
			Debug.LogError("Error: Spawn percentage being set for unknown room " + roomID);
			return false;
		}
		
		if(percentage < 0)
		{
			Debug.LogError("Error: Spawn percentage being set to " + percentage + " for room " + roomID);
			return false;
		}
		
		if((percentage - spawnDistribution_[roomID]) <= GetRemainingSpawnSupply())
		{
			// Spawn percentage can only be set on a room this team currently controls; otherwise
			// it returns false without logging.
			if(roomSystem_.GetRoomByID(roomID).controller_ == team_)
			{
				spawnSupply_ -= (percentage - spawnDistribution_[roomID]);
				spawnDistribution_[roomID] = percentage;
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			Debug.LogError("Error: Attempting to set total spawn percentage above 100% (" + percentage + ") in room " + roomID);
		}
		
		return false;
	}
	
	/// change how many bots get spawned per wave
	public void ChangeSpawnSupply(int change)
	{
		botsPerWave_ += change;
	}

	/// change this teams bot supply by some value
	public void ChangeBotSupply(int change)
	{
		botSupply_ += change;
	}
	
	/// <summary>
	/// Runs in two passes so surplus bots from every room are freed before any room is filled.
	/// </summary>
	private void UpdateBotTargetOrders()
	{
		/* Go through our bots and pass "excess" bots off to the undedicated bot list */
		foreach(KeyValuePair<int, List<SimpleBot>> roomList in bots_)
		{
			// Example: 30% of 25 bots is 7.5, which rounds to 8 bots for the room.
			int maxInRoom = Mathf.RoundToInt((targetDistribution_[roomList.Key] * botSupply_) / 100.0f);
			
			if(roomList.Value.Count > maxInRoom)
			{
				/*Move these maxInRoom -> roomList.Count guys to undedicatedBots */
				for(int i = maxInRoom; i < roomList.Value.Count; i++)
				{
					undedicatedBots_.Add(roomList.Value[i]);
				}
				
				/* Remove excess guys from list */
				roomList.Value.RemoveRange(maxInRoom, roomList.Value.Count - maxInRoom); 
			}
		}
		
		/* Go through bot room lists again. Fill out necessary numbers with undedicated bots */
		foreach(KeyValuePair<int, List<SimpleBot>> roomList in bots_)
		{
			int maxInRoom = Mathf.RoundToInt((targetDistribution_[roomList.Key] * botSupply_) / 100.0f);
			
			if(roomList.Value.Count < maxInRoom)
			{
				int need = maxInRoom - roomList.Value.Count;
				
				/* Transfer the undedicated guys to this list and change their targets */
				for(int i = 0; i < need; i++)
				{
					// Stops when the undedicated pool runs out, and need shrinks to the number
					// actually moved.
					if(i == undedicatedBots_.Count)
					{
						need = i; //we want to remove all the undedicated guys, this is so we don't remove too many
						break;
					}
					
					roomList.Value.Add(undedicatedBots_[i]);
					
					/* pass off this undedicatedGuy to the right target */
					ChangeTarget(undedicatedBots_[i], roomList.Key);
				}
				
				/* Remove dedicated guys from undedicated list */
				undedicatedBots_.RemoveRange(0, need);
			}
		}
	}

	/// Spawn guys based on spawn distributions.
	public void SpawnBotWave()
	{
		int spawnsLeft = botsPerWave_;

		// The wave is capped so the team never spawns past maxBots.
		if(botSupply_ + spawnsLeft > maxBots)
		{
			spawnsLeft = maxBots - botSupply_;
		}

		if(spawnsLeft <= 0)
		{
			return;
		}
		int waveSize = spawnsLeft;
		
		/* spawn in all the assigned rooms */
		foreach(KeyValuePair<int, int> distribution in spawnDistribution_)
		{
			// Floor per room, for example 33% of 4 spawns is 1.32, which floors to 1; the leftover
			// goes to the round robin below.
			int toSpawn = Mathf.FloorToInt(distribution.Value / 100.0f * waveSize);
			
			// Rooms at 0% or below are skipped, so they get none of the share.
			if(distribution.Value <= 0)
			{
				continue;
			}
			
			for(int j = 0; j < toSpawn; j++)
			{
				Room spawnRoom = roomSystem_.GetRoomByID(distribution.Key);
				
				// A room lost since it was assigned spawns nothing, and its share stays in
				// spawnsLeft.
				if(spawnRoom.controller_ == team_)
				{
					SpawnInRoom(spawnRoom);
					spawnsLeft--;
				}
			}
		}

		if(spawnsLeft > 0)
		{
			// Any spawns left over are spread one per controlled room, looping until none remain.
			List<Room> ourRooms = roomSystem_.GetControlledRooms(team_);
			
			if(ourRooms.Count > 0)
			{
				while(spawnsLeft > 0)
				{
					/* spawn extra */
					foreach(Room room in ourRooms)
					{
						SpawnInRoom(room);
						spawnsLeft--;
						
						if(spawnsLeft <= 0)
						{
							break;
						}
					}
				}
			}
		}
		
		GetComponent<AudioSource>().Play();
	}
	
	
	private void SpawnInRoom(Room room)
	{
		// Bots are placed one unit above the room position.
		Vector3 pos =  room.GetPosition() + new Vector3(0.0f, 1.0f, 0.0f);
		
		// Only a command is requested; the bot is created later by SpawnBotAtPosition.
		commandList_.RequestCommand(new SpawnBotCommand((int)team_, pos, commandList_));
	}
	
	public void SpawnBotAtPosition(Vector3 position)
	{
		Entity currentBot = (Instantiate(botPrefab_) as Entity);

		/* set positions of that bot and pass the static variables of the spawning bot to it */
		currentBot.GetComponent<Transform>().position = position;
		currentBot.team_ = team_;
		currentBot.roomSystem_ = roomSystem_;
		
		currentBot.transform.FindChild("BotBody").renderer.material = material_;
		
		currentBot.GetComponent<SimpleBot>().commandList = commandList_;
		
		// A new bot first heads for the room it spawned in.
		currentBot.GetComponent<SimpleBot>().SetTargetRoom(roomSystem_.FindRoom(position));
		
		undedicatedBots_.Add(currentBot.GetComponent<SimpleBot>());
		
		currentBot.GetComponent<BotCombat>().friendlyTeam = this;
		currentBot.GetComponent<BotCombat>().enemyTeam = enemyTeam_;
		currentBot.GetComponent<BotCombat>().enemyPlayer = enemyTeam_.player_;
		currentBot.GetComponent<BotCombat>().teamMaterial = material_;
		currentBot.GetComponent<BotCombat>().flashMaterial = flashMaterial_;
		currentBot.GetComponent<BotCombat>().commandList = commandList_;
        currentBot.GetComponent<BotCombat>().botMaster = botController_;
		
		// The count rises at creation, not when the spawn is requested, so the maxBots cap counts
		// only live bots.
		botSupply_++;
	}
	
	private void ChangeTarget(SimpleBot bot, int roomTarget)
	{
		bot.SetTargetRoom(roomSystem_.GetRoomByID(roomTarget));
	}
	
	public void KillBot(SimpleBot bot)
	{
		// Removal is deferred to Update so the bot lists are not changed while another loop is
		// reading them.
		deadBots_.Add(bot);
		
		botSupply_--;
	}
	
	private void UnregisterDeadBots()
	{
		foreach(SimpleBot bot in deadBots_)
		{
			// An undedicated bot is in no room list, so the room search is skipped.
			if(undedicatedBots_.Remove(bot))
			{
				continue;
			}
			
			foreach(KeyValuePair<int, List<SimpleBot>> targetDedicated in bots_)
			{
				if(targetDedicated.Value.Remove(bot))
				{
					continue;
				}
			}
		}
		
		deadBots_.Clear();
	}
	
	public void LoseRoom(int roomID)
	{
		// The lost room's spawn share goes back into the free supply, so other rooms can take it.
		spawnSupply_ += spawnDistribution_[roomID];
		spawnDistribution_[roomID] = 0;
		queuedSpawnDistribution_[roomID] = 0;
		botsPerWave_ -= bonusPerRoom_;
	}
	
	public void GainRoom(int roomID)
	{
		botsPerWave_ += bonusPerRoom_;
	}
}
