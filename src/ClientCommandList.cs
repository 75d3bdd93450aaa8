/*
 * Client side of the command list: a requested command is only stamped and queued here, then
 * forwarded to the server a capped number per frame. The server picks the real frame and echoes
 * the command back through the RPC handlers, which insert it by frame. The client's frame counter
 * advances only through the server's IncrementFrameCounter call.
 */
using UnityEngine;

//This class provides basic functionality for a client command list
public class ClientCommandList : CommandList {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//Pop the commands that are queued to execute on this network frame
		ExecuteFrameCommands();
		//Maintain and act on requests for remote actions
		RequestRemoteCommands();
		//Update turns
		UpdateTurnTimer();
		//Syncing player transform
		SyncPlayerTransform();
	}

	//Adds a command to the command queue with a reserved frame and attempts to send it to the
	//server -- order will be preserved.
	public override void RequestCommand(Command command) {
		// This stamp is provisional, because the server's AddCommand overwrites the frame with its
		// own.
		command.frame = frameCounter;
		networkQueue.Add(command);
	}

	//If there are any commands waiting in the out queue, loop through and request them until none are left or
	//the cap per frame is met
	public void RequestRemoteCommands() {
		int j = maxRemoteCallsPerFrame;
		while(networkQueue.Count > 0) {
			networkQueue[0].Request(networkView);
			networkQueue.RemoveAt (0);
			// The cap is checked before the decrement, so at most maxRemoteCallsPerFrame requests
			// go out per frame, and one always goes out even if the cap is zero or below.
			if(j <= 1) {
				break;
			}
			j--;
		}
	}

	//Puts command in the queue in the correct order
	protected override void AddCommand(Command command) {
		InsertCommandInOrder (command);
	}

	public override void TurnUpdate() {
	}
}
