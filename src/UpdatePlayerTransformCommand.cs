/*
 * Carries an FPS player's position and rotation from the peer that drives it to the others;
 * SyncPlayerTransform sends one every syncPlayerFrequency frames.
 */
using UnityEngine;

public class UpdatePlayerTransformCommand : Command {
	
	public FPSPlayerStatus player;
	public int team;
	public Vector3 position;
	public Quaternion rotation;

	public UpdatePlayerTransformCommand (int _team, Vector3 _position, Quaternion _rotation, GameData _gameData) {
		team = _team;
		position = _position;
		rotation = _rotation;

		if (team == 1) {
			player = _gameData.fpsPlayerA;
		} else if (team == 2) {
			player = _gameData.fpsPlayerB;
		} else {
			Debug.LogError ("Error: team is ''"+team+"'");
		}

		type = CommandType.PlayerUpdateTransform;
	}
	
	public override void EnactCommand() {
		// Only a network-controlled copy is moved, so the driving peer ignores its own updates
		// when they come back round. The position is raised 5 units on Y when it is applied.
		if (player.networkControlled) {
			player.transform.position = position + new Vector3(0, 5, 0);
			player.transform.rotation = rotation;
		}

	}
	
	public override void Request (NetworkView netView)
	{
		netView.RPC ("CommandIntVecQua",RPCMode.Server,(int)type, frame, team, position, rotation);
	}

	public override void Accept (NetworkView netView)
	{
		netView.RPC ("CommandIntVecQua",RPCMode.Others,(int)type, frame, team, position, rotation);
	}

}
