/*
 * Base for every networked game action. A subclass holds its own data, sets its CommandType in its
 * constructor, sends itself as an RPC (Request to the server, Accept to the other peers) and runs
 * its effect in EnactCommand when the command list reaches its frame.
 */
using UnityEngine;

//This is the base command class
public abstract class Command {

	//Only to be called by the master (server and command list) -- carries out the command's action on the command list
	//invoking object
	public abstract void EnactCommand();
	//Only to be called by the client -- requests an RPC that calls "Accept"
	public abstract void Request(NetworkView netView);
	//Only to be called by the master (server and command list) -- makes an RPC that calls "Enact"
	public abstract void Accept(NetworkView netView);

	//The type of the command, if not initialized, there is a bug
	public CommandType type = CommandType.NoType;
	//The network frame that this comand enacts on -- default means it hasn't been set
	public int frame = -1;

	protected Command() {}
	
	public Command Process() {
		//Only when we need to apply extra processing
		return this;
	}
}
