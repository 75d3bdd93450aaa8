/*
 * Shared core of the frame schedule: commandQueue holds commands sorted by frame until
 * frameCounter reaches them, and networkQueue holds commands waiting to be sent. The [RPC]
 * handlers, one per payload shape, rebuild a command from its type code and data, stamp the
 * received frame and pass it to the subclass's AddCommand. Each subclass drives its Update with
 * ExecuteFrameCommands, UpdateTurnTimer and SyncPlayerTransform, and defines how requests and
 * additions behave.
 */
using UnityEngine;
using System.Collections.Generic;

//This class is used to control when events in the game happen during a specific network frame. It has a queue of commands
//that is iterated through every network frame. Exactly when commands execute is loosly defined in clients, but precisely controlled
//by the server as the client eventually maintains sync with the server.
public abstract class CommandList : MonoBehaviour {

	//Command queue that holds all commands being executed listed in order, bottom to top -- KEEP IN ORDER
	protected List<Command> commandQueue = new List<Command>();
	//Command queue that attempts to hold all commands in order to be sent across the network
	//Commands will normally be in order, but may not initially be (at the same rate that commandQueue entries are)
	protected List<Command> networkQueue = new List<Command>();
	//Server: Arbitrary large number, effectively no cap
	//Client: Number of commands it can request per frame
	protected int maxRemoteCallsPerFrame = 1024;

	//The network frame the client is waiting to execute on, the server updates this once a frame on its
	//command list
	public int frameCounter;
	//The number of seconds before the next turn ends
	public float turnTimer = 0.0f; //Start at zero because subsequent turns take start from it
	//The number of seconds between turns
	public float turnPeriod = 10.0f;
	//Variable that makes sure turn event only fires once when transitioning from positive to negative turn timer
	bool turnEvent = true;

	//References to team controllers so that commands communicated through the command list can affect them
	public BotTeamController teamA;
	public BotTeamController teamB;
	public MasterBotController botMaster;
	public GameData gameData;

	/// <summary>
	/// Must not be zero, because it is the divisor of a modulo in SyncPlayerTransform, and 0 would
	/// throw DivideByZeroException.
	/// </summary>
	public int syncPlayerFrequency = 2; //Frames in between syncronizations
	public FPSPlayerStatus syncedPlayer;

	public abstract void TurnUpdate();
	public abstract void RequestCommand(Command command);
	protected abstract void AddCommand(Command command);

	//Updates the command list turn timer
	protected void UpdateTurnTimer() {
		// The timer counts down by frame time while it is non-negative. The first call that sees
		// it below zero clamps it to 0 and fires TurnUpdate once. For example, with 0.02 left and
		// a 0.05 frame it drops to -0.03, and the next call clamps it and fires the event. Later
		// calls keep clamping without firing until ResetTurnTimer runs.
		if (turnTimer < 0.0f) {
			turnTimer = 0.0f;
			if(turnEvent) {
				TurnUpdate();
				turnEvent = false;
			}
		}
		else {
			turnTimer -= Time.deltaTime;
		}
	}

	protected void SyncPlayerTransform() {
		// With the default frequency of 2, the transform is requested only on even frame counts,
		// such as 10, 12 and 14. Nothing is sent while no syncedPlayer has been assigned.
		if (frameCounter % syncPlayerFrequency == 0 && syncedPlayer) {
			RequestCommand(new UpdatePlayerTransformCommand((int)syncedPlayer.team,syncedPlayer.transform.position,syncedPlayer.transform.rotation,gameData));
		}
	}

	//Sets the timer to the period, and recognizes the event again
	public void ResetTurnTimer() {
		turnTimer = turnPeriod;
		turnEvent = true;
	}

	//Go through the commands in the command queue and execute any that are scheduled for this network
	//frame. Normally this should execute every frame, but there are exceptions
	protected void ExecuteFrameCommands() {
		// Runs every command whose frame has come, including frames already passed, in queue
		// order. Because the queue is sorted, stopping at the first future frame leaves no due
		// command behind. The head is removed before it is enacted, so any due command that
		// enacting adds is picked up by this same loop.
		while (commandQueue.Count > 0 && commandQueue[0].frame <= frameCounter) {
			Command command = commandQueue[0];
			commandQueue.RemoveAt(0);
			command.EnactCommand(); //Virtual to easily achieve polymorphic effects
		}
	}

	//Returns the correct team based on the passed in enum
	public BotTeamController GetBotTeam(Team team) {
		// Team values other than SIDE_A and SIDE_B give null.
		if(team == Team.SIDE_A) {
			return teamA;
		}
		else if(team == Team.SIDE_B) {
			return teamB;
		}
		return null;
	}

	//Inserts command in order, assuming all commands are already in order (should only be called in private and protected methods)
	protected void InsertCommandInOrder(Command command) {
		//This for loop runs backwards, starting at the end of the list travelling to the bottom
		//There is at most one, so it runs as constant time and appends at the "best place" if two items have the same time stamp
		int i;
		// Scans from the tail for the last command whose frame is not later than the new one and
		// inserts just after it, so equal frames keep their arrival order. For example, with
		// frames [3,5,5,8] a new 5 stops the scan at index 2 and goes in at 3, giving [3,5,5,5,8].
		// If every frame is later, i ends at -1 and the command goes to the front, and an empty
		// queue inserts at 0.
		for (i=(commandQueue.Count-1); i>=0; i--) {
			if(commandQueue[i].frame <= command.frame)
				break;
		}
		commandQueue.Insert (i+1, command);
	}
	
	/// <summary>
	/// Carries three-integer payloads: team, room ID and percent for both distribution commands. An
	/// unknown type code is logged and dropped before anything is queued.
	/// </summary>
	[RPC]
	public void CommandInt3(int type, int frame, int dataA, int dataB, int dataC) {
		Command command;
		switch ((CommandType)type)
		{
		case CommandType.SetTargetDistribution:
			command = new SetTargetDistributionCommand(dataA,dataB,dataC,this).Process();
			break;
		case CommandType.SetSpawnDistribution:
			command = new SetSpawnDistributionCommand(dataA,dataB,dataC,this).Process();
			break;
		default:
			Debug.LogError ("The command type "+((CommandType)type).ToString()+" is not listed in \"CommandInt3\"");
			return;
		}
		// This keeps the sender's frame, but MasterCommandList.AddCommand replaces it with a frame
		// of its own.
		command.frame = frame;
		AddCommand (command);
	}

	[RPC]
	public void CommandInt2 (int type, int frame, int dataA, int dataB) {
		Command command;
		switch ((CommandType)type)
		{
		case CommandType.BotAttackBot:
			command = new BotAttackBotCommand (dataA,dataB,botMaster).Process();
			break;
		case CommandType.BotAttackPlayer:
			command = new BotAttackPlayerCommand(dataA,dataB,botMaster).Process();
			break;
		case CommandType.PlayerAttackBot:
			command = new PlayerAttackBotCommand(dataA,dataB,gameData,botMaster).Process();
			break;
		default:
			Debug.LogError ("The command type "+((CommandType)type).ToString()+" is not listed in \"CommandInt2\"");
			return;
		}
		command.frame = frame;
		AddCommand (command);
	}

	[RPC]
	public void CommandInt(int type, int frame, int data) {
		Command command;
		switch ((CommandType)type)
		{
		case CommandType.ClearDistributions:
			command = new ClearDistributionsCommand(data,this).Process();
			break;
		case CommandType.PlayerAttackPlayer:
			command = new PlayerAttackPlayerCommand(data,gameData).Process();
			break;
		default:
			Debug.LogError ("The command type "+((CommandType)type).ToString()+" is not listed in \"CommandInt\"");
			return;
		}
		command.frame = frame;
		AddCommand (command);
	}

	[RPC]
	public void CommandIntVec3 (int type, int frame, int dataI, Vector3 dataV) {
		Command command;
		switch ((CommandType)type)
		{
		case CommandType.SpawnBot:
			command = new SpawnBotCommand(dataI,dataV,this).Process();
			break;
		case CommandType.MoveBot:
			command = new MoveCommand(dataI,dataV,botMaster).Process();
			break;
		default:
			Debug.LogError ("The command type "+((CommandType)type).ToString()+" is not listed in \"CommandIntVec3\"");
			return;
		}
		command.frame = frame;
		AddCommand (command);
	}

	[RPC]
	public void CommandVoid(int type, int frame) {
		Command command;
		switch ((CommandType)type)
		{
		case CommandType.BeginTurn:
			command = new BeginTurnCommand(this).Process();
			break;
		default:
			Debug.LogError ("The command type "+((CommandType)type).ToString()+" is not listed in \"CommandVoid\"");
			return;
		}
		command.frame = frame;
		AddCommand (command);
	}

	[RPC]
	public void CommandIntVecQua (int type, int frame, int dataI, Vector3 dataV, Quaternion dataQ) {
		Command command;
		switch ((CommandType)type)
		{
		case CommandType.PlayerUpdateTransform:
			command = new UpdatePlayerTransformCommand(dataI,dataV,dataQ,gameData).Process();
			break;
		default:
			Debug.LogError ("The command type "+((CommandType)type).ToString()+" is not listed in \"CommandIntVecQua\"");
			return;
		}
		command.frame = frame;
		AddCommand (command);
	}

	[RPC]
	public void IncrementFrameCounter() {
		frameCounter++;
	}
}
