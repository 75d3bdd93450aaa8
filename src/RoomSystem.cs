using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A system to manage the state of rooms.
/// To prepare it for play, call CalculateIntermediateRooms();
/// </summary>
public class RoomSystem : MonoBehaviour {
    /// <summary>
    /// Internal store for all rooms. Maps ID (int) -> Room.
    /// </summary>
    Dictionary<int, Room> rooms_ = new Dictionary<int, Room>();

    /// <summary>
    /// Identifies rooms within the same hallway as neighbors because the distance between their
    /// centers is less than neighborDistance.
    /// </summary>
    float neighborDistance = 75.0f;

    /// <summary>
    /// Capture time in seconds given to each added room.
    /// </summary>
	public float roomCaptureTime = 3.0f;
	
	/// <summary>
	/// Counter for room ids
	/// </summary>
	private int roomIDCounter_;

    private GameData gameData;

    public AudioClip roomLostSound;
    public AudioClip roomCapturedSound;
    private AudioSource audioSource;
    public bool roomsConnected;

    public BotTeamController teamA;
    public BotTeamController teamB;

	// Use this for initialization
	void Start () {
        gameData = FindObjectOfType(typeof(GameData)) as GameData;
        audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Convert from an angle (in radians) to a wall identifier.
    /// </summary>
    /// <param name="angle">The angle in radians from -PI to PI</param>
    /// <returns></returns>
    static public Wall AngleToWall(float angle) {
        // Convert the angle between -PI to PI to a valid wall.
        
        if (angle > 0 ) {
            // Splits the circle into six 60-degree sectors; an angle of exactly 0 falls to the
            // negative branch and returns WALL_F.
            if (angle < Mathf.PI / 3) {
                return Wall.WALL_E;
            }
            else if (angle < 2 * Mathf.PI / 3) {
                return Wall.WALL_D;
            }
            else {
                return Wall.WALL_C;
            }
        } else {
            if (angle > -Mathf.PI / 3)
            {
                return Wall.WALL_F;
            }
            else if (angle > -2 * Mathf.PI / 3)
            {
                return Wall.WALL_A;
            }
            else
            {
                return Wall.WALL_B;
            }
        }
    }

    /// <summary>
    /// Calculates the opposite (back) wall from a wall in the hexagonal layout.
    /// </summary>
    /// <param name="wall">The wall to find the opposite of.</param>
    /// <returns>The wall that is opposite to the given one.</returns>
    static public Wall OppositeWall(Wall wall) {
        // Walls are numbered 0..5 around the hexagon, so adding 3 modulo 6 gives the opposite
        // side; e.g. value 4 gives 1.
        return (Wall)(((int)wall + 3) % (int)Wall.WALL_NUM);

        // Rooms are set out as:
        //          Room
        // A       F       E
        //  \     / \     /
        //   \   /   \   /
        //    \ /     \ /
        // B - * - - - * - D
        //    / \   ^ / \
        //   /   \ / /   \
        //  /     V /     \
        // C --------------    ---> E (+x)
        //                    ^
        //                    |        Visual Projection
        //
        //                    |
        //                    V
        //                   N (+z)
        // 
        // Without computing conversions it's easy to see that the opposite of A is D, B is E, C is F. (+3 clockwise)

    }

    /// <summary>
    /// Call this method to add a reference to a Room instance to the RoomSystem's control.
    /// No matter in what order rooms are added, because the function CalculateIntermediateRooms()
    /// must be called later on to set up the topology and index the rooms properly.
    /// </summary>
    /// <param name="room"></param>
    public void AddRoom(Room room) {
        // Iterate through all existing rooms and check which are neighbors of the current; add them
        // for both sides.
        foreach (KeyValuePair<int, Room> r in rooms_) {
            // diff points from the new room to the existing one, so wall is the new room's side
            // facing the other room.
            Vector3 diff = r.Value.GetPosition() - room.GetPosition();
            float diffMag = Vector3.Magnitude(diff);

            if (diffMag < neighborDistance) {
                // See figure. This angle mapping corresponds to using the world axes (x and z).
                float diffAngle = Mathf.Atan2(diff.z, diff.x);
                Wall wall = AngleToWall(diffAngle);
                
                // Only one neighbour is taken per wall; a second room in the same sector is
                // skipped. The mask array must already have six entries.
                if (!room.neighborMask[(int)wall]) {
                    // This is a new neighbor
                    room.neighborRooms.Add(r.Value);
                    r.Value.neighborRooms.Add(room);

                    // Enable hallways
                    room.SetWallHallway(false, wall);
                    r.Value.SetWallHallway(false, OppositeWall(wall));
                }
            }
        }

        // Set up room properties, add it to the list
        room.SetRoomID(roomIDCounter_);
        // Ids are dense from 0, which CalculateIntermediateRooms and GetRoomByID rely on.
        rooms_[roomIDCounter_] = room;
		room.CaptureTime = roomCaptureTime;
		roomIDCounter_++;

        // Any added room invalidates the routes until PrepareRoomSystemForPlay runs again.
        roomsConnected = false;
    }

    /// <summary>
    /// This should be called after all rooms are added to the RoomSystem. It will compute
    /// the intermediate "stop" room for every room in the system, which corresponds to the next
    /// room stop for a NPC traveling from one room to other.
    /// </summary>
    public bool CalculateIntermediateRooms() {
        // Apply the BFS algorithm for finding shortest paths: O(r * (r + h)) for r = number of
        // rooms = N and h = number of hallways <= for N(N-1)/2.

        foreach (KeyValuePair<int, Room> r in rooms_) {
            // bestPath maps each destination id to the room to step to from here; a room maps to
            // itself.
            r.Value.bestPath.Clear();

            r.Value.bestPath[r.Key] = r.Value;
            Queue<KeyValuePair<int, Room>> rq = new Queue<KeyValuePair<int, Room>>();

            // Add all it's neighbors to a queue
            foreach (Room n in r.Value.neighborRooms) {
                rq.Enqueue(new KeyValuePair<int, Room>(n.GetRoomID(), n));
                r.Value.bestPath[n.GetRoomID()] = n;
            }

            // Until we get to all possible paths (spanning the entire tree)
            while (r.Value.bestPath.Count < GetRoomCount()) {
                if (rq.Count <= 0) {
                    // Not a valid topology: All rooms must be reachable
                    return false;
                }
                KeyValuePair<int, Room> parent = rq.Dequeue();
    
                foreach (Room n in parent.Value.neighborRooms) {
                    // Don't add the node we are comming from to the queue!
                    // Denote that we can reach N through this path.
                    if (!r.Value.bestPath.ContainsKey(n.GetRoomID())) {
                        r.Value.bestPath[n.GetRoomID()] = GetRoomByID(parent.Key);
                        // The pair keeps the first-hop key rather than the room's own id, so every
                        // room reached through it inherits the same first step.
                        rq.Enqueue(new KeyValuePair<int, Room>(parent.Key, n));
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Makes the hallways that physically connect the rooms. Requires that
    /// the room system be properly classified for neighboring rooms.
    /// </summary>
    public void CreateHallways() {
        // A pair is built only once, when the lower-indexed room is visited first; the other side
        // is skipped via seenRooms.
        List<int> seenRooms = new List<int>();
        foreach (KeyValuePair<int, Room> a in rooms_) {
            foreach (Room b in a.Value.neighborRooms) {
                // If we haven't seen this room, we need to instantiate the hallway for this connection.
                if (!seenRooms.Contains(b.GetRoomID())) {
                    // The middle point between the two rooms
                    Vector3 hallwayPosition = (a.Value.area_.position + b.area_.position) / 2;
                    // Fixed height for every hallway zone regardless of the rooms' heights.
                    hallwayPosition.y = 5;

                    // Create the Hallway in-game
                    GameObject hallway = Instantiate(Resources.Load("Prefabs/HallwayZone"), hallwayPosition, transform.rotation) as GameObject;
                    HallwayZone hallwayScript = hallway.GetComponent<HallwayZone>();

                    // Register them on each other
                    a.Value.hallways[b.GetRoomID()] = hallwayScript;
                    b.hallways[a.Key] = hallwayScript;

                    // Register the Room on the HallwayZone
                    hallwayScript.roomA = a.Value;
                    hallwayScript.roomB = b;
                }
            }
            seenRooms.Add(a.Key);
        }

    }

    /// <summary>
    /// Call this after making changes to the topology of rooms to prepare the RoomSystem for operation.
    /// </summary>
    public void PrepareRoomSystemForPlay() {
        // Hallways are created even when routing fails.
        roomsConnected = CalculateIntermediateRooms();
        CreateHallways();
    }

    /// <summary>
    /// Call this method to know in what room a given position is at.
    /// </summary>
    /// <param name="position">A position (Vector3) in 3D space to check in which room it is at.</param>
    /// <returns>The Room object where the desired position is at or null if there is no room at the
    /// given position.</returns>
    public Room FindRoom(Vector3 position) {
        // Returns the first match in dictionary order when sensing areas overlap.
        foreach (KeyValuePair<int, Room> r in rooms_) {
            if (r.Value.CheckInside(position)) {
                return r.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Helper static function
    /// Finds the closest enemy Team inside a list.
    ///
    /// Format of the List: an Entity is in the list only once, and there is a separate team list for
    /// each team (not including the foreign team, the one not able to control a given room).
    ///
    /// One could make a list for an entity inside both lists or even create a team object that contains the list, but
    /// now I am not seeing a need for that. Our team system is fairly simple at the moment.
    /// </summary>
    /// <param name="list">The list with Entities in a particular team.</param>
    /// <param name="position">The position to search area for.</param>
    /// <param name="distance">(Output parameter) The C# float's caller reference to set the distance variable.</param>
    /// <returns></returns>
    public Entity ClosestInList(List<Entity> list, Vector3 position, out float distance) {
        // Compares squared distances on the x-z plane and takes one square root at the end.
        float bestDistance =  float.MaxValue;
        Entity bestEntity = null;

        // Ignore Y axis for distances
        Vector2 position2d = new Vector2(position.x, position.z);

        foreach (Entity entity in list) {
            Vector2 entityPos2d = new Vector2(entity.transform.position.x, entity.transform.position.z);

            float newDistance = Vector2.SqrMagnitude(position2d - entityPos2d);
            if (newDistance < bestDistance) {
                bestEntity = entity;
                bestDistance = newDistance;
            }
        }

        // With an empty list the entity is null and the distance is the root of float.MaxValue.
        distance = Mathf.Sqrt(bestDistance);
        return bestEntity;
    }

	/// <summary>
    /// Gets the closest entity whose team matches the given.
	/// </summary>
    /// <param name="room">Room to search within.</param>
    /// <param name="team">Team that an enemy must be on.</param>
	/// <param name="position">Position to search from.</param>
    /// <param name="distance">(Output parameter) The distance to the closest entity.</param>
	/// <returns>The closest entity (null if none)</returns>
	public Entity GetClosestEntityInRoom(Room room, Team team, Vector3 position, out float distance) {

		// Any team other than SIDE_A reads the B list.
		List<Entity> entities;
		if (team == Team.SIDE_A) {
		    entities = room.entityListTeamA;
	    } else {
		    entities = room.entityListTeamB;
		}

		return ClosestInList(entities, position, out distance);
	}

	/// <summary>
	/// Gets the closest entity whose team matches the given.
	/// </summary>
	/// <param name="hallway">Hallway to search within.</param>
	/// <param name="team">Team that an enemy must be on.</param>
	/// <param name="position">Position to search from.</param>
	/// <param name="distance">(Output parameter) The distance to the closest entity.</param>
	/// <returns>The closest entity (null if none)</returns>
	public Entity GetClosestEntityInHallway(HallwayZone hallway, Team team, Vector3 position, out float distance) {

		List<Entity> entities;
		if (team == Team.SIDE_A) {
			entities = hallway.entityListTeamA;
		} else {
			entities = hallway.entityListTeamB;
		}

		return ClosestInList(entities, position, out distance);
	}


	/// <summary>
	/// To be used by things outside the room system
	/// </summary>
	/// <returns>the number of rooms added</returns>
	public int GetRoomCount(){
		// Room ids run from 0 to this count minus 1 and are never reused.
		return roomIDCounter_;
	}

    /// <summary>
    /// Gives a reference to the room object represented by the given ID.
    /// Passed as a parameter to room objects, it gives the control of the room representation in the system to the
    /// room system object.
    /// </summary>
    /// <param name="id">The desired room ID: must lie in the range of rooms currently added to this system.</param>
    /// <returns>A Room object with the given ID represented by this room system.</returns>
    public Room GetRoomByID(int id) {
        return rooms_[id];
    }

    public List<Room> GetControlledRooms(Team team) {
        List<Room> ownRooms = new List<Room>();
        foreach (KeyValuePair<int, Room> room in rooms_) {
            if (room.Value.controller_ == team) {
                ownRooms.Add(room.Value);
            }
        }
        return ownRooms;
    }

    public void UpdateStatus(Room room, RoomStatus status) {
        // Only CAPTURED updates the team controllers and plays a sound; other statuses are ignored
        // here.
        if (status == RoomStatus.CAPTURED) {
            switch (room.previousOwner_) {
                case Team.NO_TEAM:
                    break;
                case Team.SIDE_A:
                    teamA.LoseRoom(room.GetRoomID());
                    break;
                case Team.SIDE_B:
                    teamB.LoseRoom(room.GetRoomID());
                    break;
            }
            switch (room.controller_) {
                case Team.NO_TEAM:
                    break;
                case Team.SIDE_A:
                    teamA.GainRoom(room.GetRoomID());
                    break;
                case Team.SIDE_B:
                    teamB.GainRoom(room.GetRoomID());
                    break;
            }
            // If the player lost the room, only the lost sound plays.
            if (gameData.playerTeam == room.previousOwner_) {
                audioSource.PlayOneShot(roomLostSound);
            } else if (gameData.playerTeam == room.controller_) {
                audioSource.PlayOneShot(roomCapturedSound);
            }
        }
    }
}
