/*
 * Moves one bot through the rooms. Start registers it with the bot master to get its ID. Each
 * frame it steps toward its ground target, turns toward its look rotation and bobs. When it is
 * idle and has a target room, it picks the next point: points along the path are sent as
 * MoveCommands so every peer starts the move on the same frame, while wandering inside the target
 * room moves locally at once.
 */
using UnityEngine;

public class SimpleBot : MonoBehaviour {

	public int botID; //Identifier assigned by the master bot controller
	public MasterBotController botMaster; //Object that registers bot creation and destruction
	public CommandList commandList; //Command list that move requests are sent through
	public Room roomTarget_; //Room that the bot is attempting to move towards

	public float yPos = 6.5f; //Height of all bots
	public float baseVelocity = 5.0f; //Starting base speed of bots
	public float velocity = 5.0f; //Current speed of all bots
	Vector2 posTarget; //Squared target position
	public float turnTime = 0.5f; //Time that it takes to turn
	float arrivedEpsilon = 0.2f; //Epsilon for arrival at destination
	Quaternion lookRotation; //Target look rotation
	bool moving = false; //Is the bot currently moving?
	bool looking = false; //Is the bot currently rotating?
	float lookAmount = 0.0f; //Total looking distance
	bool bobbing = true; //Is the bot currently bobbing?
	float bobMax = 0.25f; //Maximum height of a bot bob
	float bobRateMax = 4.0f; //Upper boundary of bot bob rate
	float botBobRate; //Instanced value of bot bob rate
	

	// Use this for initialization
	void Start () {
		botBobRate = Random.Range (-bobRateMax, bobRateMax);
		// Translating by the height difference puts the bot exactly at yPos, whatever height it
		// spawned at.
		transform.Translate (new Vector3 (0, yPos - transform.position.y, 0));
		botMaster = FindObjectOfType (typeof(MasterBotController)) as MasterBotController;
		botID = botMaster.RegisterBot (this);
	}
	
	// Update is called once per frame
	void Update () {
		UpdateMovement ();
		UpdateRoomNavigation ();
		UpdateBotBob ();
	}

	public void KillSimpleBot() {
		botMaster.UnregisterBot (botID);
	}

	public void ScaleVelocity(float scale) {
		velocity *= scale;
	}

	public void ResetVelocity() {
		velocity = baseVelocity;
	}
	
	//Update the sin-wave bobbing
	void UpdateBotBob() {
		if (bobbing) {
			// Each frame sets the height to yPos plus bobMax times the cosine of rate times time,
			// so with the defaults the bot swings 0.25 above and below yPos. The random rate,
			// between -4 and 4, keeps bots out of step with each other.
			transform.Translate(0.0f,Mathf.Cos(botBobRate * Time.time) * bobMax + yPos - transform.position.y,0.0f);
		}
	}
	
	//Update movement and rotation
	void UpdateMovement() {
		if(moving) {
			Vector2 currentPosition = new Vector2(transform.position.x, transform.position.z);
			Vector2 displacement = posTarget - currentPosition;
			float distance = Vector2.Distance (currentPosition,posTarget);
			// Arrival is being within 0.2 units, which also keeps distance away from zero in the
			// division. Otherwise the unit direction is scaled by speed and frame time: a target 3
			// units along +X at velocity 5 with a 0.02 s frame moves 0.1 units.
			if(distance < arrivedEpsilon) {
				moving = false;
			}
			else {
				float xVelocity = (displacement.x / distance) * (velocity * Time.deltaTime);
				float zVelocity = (displacement.y / distance) * (velocity * Time.deltaTime);
				transform.Translate(xVelocity,0,zVelocity,Space.World);
			}
		}
		if(looking) {
			// lookAmount reaches 1 after turnTime seconds and also serves as the Lerp factor from
			// the current rotation, so the turn eases in toward lookRotation.
			lookAmount += Time.deltaTime / turnTime;
			if(lookAmount > 1.0f) {
				looking = false;
			}
			else {
				transform.rotation = Quaternion.Lerp(transform.rotation,lookRotation,lookAmount);
			}
		}
	}

	//Rotates to a target forward direction
	public void LookAtTarget(Vector3 forward, float lookTime) {
		lookRotation = Quaternion.LookRotation (forward);
		lookAmount = 0.0f;
		looking = true;
	}

	//Request to move bots to target position on target team
	public void SetMoveTarget(Vector2 target, bool face) {
		// This only requests the move. The bot starts moving when the resulting MoveCommand is
		// enacted, which always calls MoveToTarget with facing on.
		commandList.RequestCommand (new MoveCommand (botID, new Vector3 (target.x, 0, target.y), botMaster));
	}

	//Begin to move and look by rotating and translating
	public void MoveToTarget(Vector2 target, bool face) {
		posTarget = target;
		moving = true;
		if(face) {
			Vector2 currentPosition = new Vector2(transform.position.x, transform.position.z);
			Vector2 displacement = posTarget - currentPosition;
			Vector3 displacement3D = new Vector3(displacement.x, 0.0f, displacement.y);
			LookAtTarget(displacement3D, 0.5f);
		}
	}

	//Sets the room the bot is moving tot
	public void SetTargetRoom (Room room) {
		roomTarget_ = room;
	}

	//Move to a random postion in a specified room
	void MoveToRandomRoomPosition(Room room, float maxRadius) {
		Vector2 position = new Vector2(room.GetPosition ().x, room.GetPosition ().z);
		// A random angle and an offset below 95% of maxRadius pick a point inside a circle around
		// the room's centre; for example, offset 2 at angle 0 lands 2 units along +X.
		float randAngle = Random.Range (0.0f, (Mathf.PI * 2));
		float randOffset = Random.Range (0.0f, maxRadius*0.95f);
		position.x += randOffset * Mathf.Cos (randAngle);
		position.y += randOffset * Mathf.Sin (randAngle);
		SetMoveTarget (position, true);
	}
	
	//Move to a random postion in a specified room
	void MoveToRandomRoomPositionUnSynced(Room room, float maxRadius) {
		Vector2 position = new Vector2(room.GetPosition ().x, room.GetPosition ().z);
		float randAngle = Random.Range (0.0f, (Mathf.PI * 2));
		float randOffset = Random.Range (0.0f, maxRadius*0.95f);
		position.x += randOffset * Mathf.Cos (randAngle);
		position.y += randOffset * Mathf.Sin (randAngle);
		// Unlike MoveToRandomRoomPosition, this starts the move immediately on this peer only, and
		// no command is sent.
		MoveToTarget(position, true); 
	}
	
	//If no room is specified, does nothing, otherwise navigates
	void UpdateRoomNavigation() {
		if (roomTarget_ != null) {
			if (!moving) {

				// In an intermediate room, the bot first returns to within half the room's radius
				// of its centre. It then heads for a point in the next room on the best path and
				// records the hallway between the two rooms on its Entity. In the target room, or
				// outside any room, it wanders to random points within the target room's full
				// radius.
				Room best = transform.GetComponent<Entity>().room_;
				if(best && best != roomTarget_) {
					float distFromCenter = Vector3.Distance(best.GetPosition(),transform.position);
					if(distFromCenter > best.area_.radius/2) {
						MoveToRandomRoomPosition(best,best.area_.radius/2);
					}
					else {
					Room next = best.bestPath[roomTarget_.GetRoomID()];
					MoveToRandomRoomPosition(next,best.area_.radius/3);
					GetComponent<Entity>().hallway_ = best.hallways[next.GetRoomID()];
					}
				}
				else {
					MoveToRandomRoomPositionUnSynced(roomTarget_,roomTarget_.area_.radius);
				}
			}
		}
	}

}
