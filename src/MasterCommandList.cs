/*
 * Server-side and offline scheduler. It owns the frame count, advancing it first in each Update,
 * and every command it adds is scheduled frameDelay frames ahead. When a network server is
 * running, the command is also broadcast, so the peers run it at that same frame.
 */
using UnityEngine;

//This class extends command list funtionality by adding requirements on being the master that define the network event order,
//and when events happen on the server.
public class MasterCommandList : CommandList {

	//The number of network frames it takes between requesting a command to be executed and when it is available to the client
	//This should be a bare minimum, one or two frames -- just enough time to let any possilble local conditions preceed the command
	private int frameDelay = 10;

	// Use this for initialization
	void Start () {
		// TurnUpdate queues the first BeginTurn, and ResetTurnTimer then gives a full period
		// before UpdateTurnTimer can fire another.
		TurnUpdate();
		ResetTurnTimer();
	}
	
	// Update is called once per frame
	void Update () {
		//Update the network frame counter
		frameCounter++;
		//Pop the commands that are queued to execute on this network frame
		ExecuteFrameCommands();
		//Accept any valid remote commands that made progress since last frame
		AcceptRemoteCommands();
		//Syncing frame counters
		UpdateRemoteFrameCounters();
		//Update turns
		UpdateTurnTimer();
		//Syncing player transform
		SyncPlayerTransform();
	}

	//Sync frame counts only when players are actually connected
	void UpdateRemoteFrameCounters() {
		if (Network.isServer) {
			networkView.RPC ("IncrementFrameCounter",RPCMode.Others);
		}
	}

	//Sends each queued command on to the other players
	void AcceptRemoteCommands() {
		//If there are any commands waiting in the queue, loop through and accept them until none are left or
		//the cap per frame is met
		int j = maxRemoteCallsPerFrame;
		while(networkQueue.Count > 0) {
			networkQueue[0].Accept(networkView);
			networkQueue.RemoveAt (0);
			if(j <= 1) {
				break;
			}
			j--;
		}
	}
	
	//Adds a command to the queue with a reserved frame to execute on -- order will be preserved
	public override void RequestCommand(Command command) {
		// Both local requests and client requests relayed through the RPC handlers end up here, so
		// every command gets a frame chosen by the server.
		AddCommand (command);
	}

	//Server turn stuff
	public override void TurnUpdate() {
		RequestCommand (new BeginTurnCommand(this));
	}

	//Puts command in the queue in the correct order
	protected override void AddCommand(Command command) {
		// Any frame from the caller is discarded. For example, at frameCounter 100 a command is
		// stamped 110, which gives clients ten frames to receive it before it falls due.
		command.frame = frameCounter + frameDelay;
		InsertCommandInOrder (command);
		if (Network.isServer) {
			// Only a running server queues commands for Accept; offline, commands just run
			// locally.
			networkQueue.Add(command);
		}
	}

}
