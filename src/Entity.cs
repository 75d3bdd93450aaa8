using UnityEngine;

/// For use with BotTeamController, an entity encapsulates all the relevant bot script information.
public class Entity : MonoBehaviour
{
	public RoomSystem roomSystem_;
	public Team team_;
	public Room room_; // current room we are at
	public HallwayZone hallway_; // the hallway we are inside

	// Use this for initialization
	void Start ()
	{
		room_ = null;
	}

	// Update is called once per frame
	void Update ()
	{
		if(room_ == null)
		{
			ResetCurrentRoom();
			return;
		}

		// When the bot leaves its room, it exits it and searches for a new one on the same frame.
		if(!room_.CheckInside(transform.position))
		{
			ExitRoom(room_);
			ResetCurrentRoom();
		}
	}
	
	/// manually resets the room we are currently in
	private void ResetCurrentRoom()
	{
		if(roomSystem_ == null)
		{
			room_ = null;
			return;
		}
		
		//find room we are currently in
		room_ = roomSystem_.FindRoom(transform.position);

		if(room_ != null)
		{
			/* if we found a room, enter it*/
			EnterRoom(room_);
		}
	}
	
	private void SetTeam(Team team)
	{
		team_ = team;
	}
	
	private void EnterRoom(Room room)
	{
		// Entering a room also leaves any hallway, so an entity is never listed in both.
		room.NotifyEntityEntered(this);

		if(hallway_)
		{
			/* notify the hallway that we have left it */
			hallway_.NotifyEntityExited(this);
			hallway_ = null;
		}
		else
		{
			/* we were in exactly zero hallways */
		}
	}

	private void ExitRoom(Room room)
	{
		room.NotifyEntityExited(this);
		room_ = null;
		
		if(hallway_)
		{
			/* transition from one hallway to the next */
			hallway_.NotifyEntityEntered(this);
		}
		else
		{
			// When no hallway is set, the nearest hallway by its center is assumed.
			hallway_ = GetClosestHallway();
			hallway_.NotifyEntityEntered(this);
		}
	}
	
	public void ExitCurrentRoom()
	{
		if(room_)
		{
			ExitRoom(room_);
		}
	}

	/// <summary>
	/// Notifies only the zone the entity is in: the room first, otherwise the hallway.
	/// </summary>
	public void KillEntity()
	{
		if(room_)
		{
			room_.NotifyEntityExited(this);
			room_ = null;
		}
		else if(hallway_)
		{
			hallway_.NotifyEntityExited(this);
			hallway_ = null;
		}
		else
		{
		}
	}
    
    private HallwayZone GetClosestHallway()
    {
        /* get all hallways */
        HallwayZone[] hallwayList = FindObjectsOfType(typeof(HallwayZone)) as HallwayZone[];

		float lowestDist = float.MaxValue;
		HallwayZone bestHallway = null;
		
		foreach(HallwayZone hallway in hallwayList)
		{
		    // Squared distance is enough for picking the nearest one.
		    float dist = Vector3.SqrMagnitude(hallway.transform.position - transform.position);
			
			if(dist < lowestDist)
			{
				lowestDist = dist;
				bestHallway = hallway;
			}
		}
		
		return bestHallway;
    }
}
