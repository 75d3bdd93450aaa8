using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class represents a roundish region that can be set as the sensing range
/// of the room.
/// </summary>
public class RoomExtent {
    public Vector3 position;
    public float radius;

    /// <summary>
    /// Calculates whether or not a position is inside this extent.
    /// </summary>
    /// <param name="pos">
    /// The Vector3 position to check for being inside the extent.
    /// </param>
    /// <returns>
    /// True if this position is inside this extent and false otherwise.
    /// </returns>
    public bool Inside(Vector3 pos) {
        // Strictly less than radius, so a point exactly on the edge counts as outside.
        float dist = Vector3.Distance(position, pos);
        if (dist < radius) {
            return true;
        } else {
            return false;
        }
    }
}

/// <summary>
/// Tracks which team's units are inside, runs the capture timer through NO_CONFLICT, CAPTURING,
/// BATTLE and CAPTURED, and pulses the light while capturing.
/// </summary>
public class Room : MonoBehaviour {
    #region Public Variables
    /// <summary>
    /// Reference to the room system: the manager of room objects.
    /// </summary>
    public RoomSystem roomSystem_;

    /// <summary>
    /// The capture time of this room in seconds.
    /// </summary>
    public float CaptureTime;

    /// <summary>
    /// The status for this room.
    /// </summary>
    public RoomStatus status_;
    
    /// <summary>
    /// Reference to the team controlling this room or NO_TEAM if no team 
    /// has captured it yet.
    /// </summary>
    public Team controller_;

    /// <summary>
    /// Reference to the previous room controller. For updating colors of the room.
    /// </summary>
    public Team previousOwner_;

    /// <summary>
    /// Reference to the team trying to capture this room or NO_TEAM if no team
    /// is making such an attempt.
    /// </summary>
    public Team attacker_;

    /// <summary>
    /// True if this room is being captured and no team has won the capture yet.
    /// </summary>
    public bool beingCaptured_;

    /// <summary>
    /// Determines light settings for color blinking.
    /// </summary>
    public float lightBlinkInterval = 5.0f;
    #endregion

    #region Private Variables
    // Internal identifier of this room.
    private int roomID_ = -1;

    // The area object describing the enclosing region of this room.
    public RoomExtent area_ = new RoomExtent();

    /// <summary>
    /// Keyed by team; filled in Start, so entity notifications before Start would throw.
    /// </summary>
    private Dictionary<Team, int> entityCounters_ = new Dictionary<Team, int>();

    // Rate at which the capture timer is restored without conflict (No one inside it).
    public float captureTimerNoConflictRestoreRatio_ = 2.0f;

    // Rate at which the capture timer is restored while being defended (Having one or more entities inside the room).
    public float captureTimerDefendingRestoreRatio_ = 0.5f;

    // Timer necessary to count the time of capture for this room.
    public float captureTimer_ { get; private set; }


    // Stores the rooms that are neighbors of this room. (Connected by a hallway)
    public List<Room> neighborRooms = new List<Room>();
    // mask for neighbors.
    public bool[] neighborMask;

    // Maps ID -> Room of the room that is the nearest "stop" for each room ID.
    // That means: If you know where you're at and where you want to go, this dictionary
    // gives you the best path from your position to that room.
    public Dictionary<int, Room> bestPath = new Dictionary<int, Room>();

    // Holds the hallways that can lead you from this room to another.
    public Dictionary<int, HallwayZone> hallways = new Dictionary<int, HallwayZone>();

    #endregion

    #region Private Reference Variables
    private float lightBlinkTimer;
    private bool pulsateLight;
    private bool pulsateLightStopping;
    private Color controllerLightColor;
    private Color attackerLightColor;
    private float lightFrequencyStart;
    private float lightFrequencyEnd;
    private float lastChange;
    private float lightEndValue;

    // Holds all the entities that are currently inside this room
    public List<Entity> entityListTeamA = new List<Entity>();
    public List<Entity> entityListTeamB = new List<Entity>();
    #endregion

    #region Public Utility Objects
    public Material NoTeamMaterial;
    public Material TeamAMaterial;
    public Material TeamBMaterial;

    public Color NoTeamColor = new Color(1.0f, 1.0f, 1.0f);
    public Color TeamAColor = new Color(1.0f, 0, 0);
    public Color TeamBColor = new Color(0, 0, 1.0f);
    #endregion

    #region Functions
    // Performs some initialization aspects before every other initialization.
    void Awake() {
        // Position is taken once here; moving the room later does not move its sensing area.
        area_.position = transform.position;
        area_.radius = 16f;

        // Find the room system and store a reference.
        roomSystem_ = FindObjectOfType(typeof(RoomSystem)) as RoomSystem;

        // Every team-independent room must set its hallways to be disabled from the very beginning.
        transform.parent.Find("HallwayA").gameObject.SetActive(false);
        // All six hallways start hidden; RoomSystem.AddRoom reopens only the ones facing a
        // neighbour.
        transform.parent.Find("HallwayB").gameObject.SetActive(false);
        transform.parent.Find("HallwayC").gameObject.SetActive(false);
        transform.parent.Find("HallwayD").gameObject.SetActive(false);
        transform.parent.Find("HallwayE").gameObject.SetActive(false);
        transform.parent.Find("HallwayF").gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the correct material for this room depending on its controller.
    /// </summary>
    public void ResetRoomAppearance() {
        ResetRoomLight();

        // Covers every renderer under the parent, so walls and hallways take the controller's
        // material too.
        MeshRenderer [] childrenRenderers = transform.parent.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in childrenRenderers) {
            if (controller_ == Team.SIDE_A) {
                mr.material = TeamAMaterial;
            }else if (controller_ == Team.SIDE_B) {
                mr.material = TeamBMaterial;
            }else if (controller_ == Team.NO_TEAM) {
                mr.material = NoTeamMaterial;
            }
        }
    }

    /// <summary>
    /// Sets the correct light color for the lamp in the room.
    /// </summary>
    void ResetRoomLight() {
        Light roomLight = transform.Find("RoomLight").GetComponent<Light>();
        if (controller_ == Team.SIDE_A) {
            roomLight.color = TeamAColor;
        }else if(controller_ == Team.SIDE_B) {
            roomLight.color = TeamBColor;
        }else if(controller_ == Team.NO_TEAM) {
            roomLight.color = NoTeamColor;
        }
    }

    // Use this for initialization
    void Start()
    {
        entityCounters_[Team.NO_TEAM] = 0;
        entityCounters_[Team.SIDE_A] = 0;
        entityCounters_[Team.SIDE_B] = 0;
        
		// Overrides the inspector value; RoomSystem.AddRoom assigns roomCaptureTime afterwards
		// only if the room is added after this runs.
		CaptureTime = 10.0f;
		ResetCapture();
        ResetRoomAppearance();
    }

    /// <summary>
    /// Call this method to enable and disable the hallway and wall for a particular direction. 
    /// Naming convention: the hallway and wall objects next to the room are named "Hallway" and "Wall"
    /// followed by the wall letter (e.g. "HallwayA" and "WallA" - remember case sensitivity).
    /// </summary>
    /// <param name="isClosed">
    /// If this hallway and wall should be disabled.
    /// </param>
    /// <param name="wall">
    /// The wall to enable/disable. (sitting forward, clockwise from A to F)
    /// </param>
    public void SetWallHallway(bool isClosed, Wall wall) {
        switch (wall) {
            case Wall.WALL_A:
                SetWallState(isClosed, "A");
                break;
            case Wall.WALL_B:
                SetWallState(isClosed, "B");
                break;
            case Wall.WALL_C:
                SetWallState(isClosed, "C");
                break;
            case Wall.WALL_D:
                SetWallState(isClosed, "D");
                break;
            case Wall.WALL_E:
                SetWallState(isClosed, "E");
                break;
            case Wall.WALL_F:
                SetWallState(isClosed, "F");
                break;
            default:
                // BAD INPUT!
                Debug.LogError("This is most certainly NOT a wall.");
                break;
        }
    }

    /// <summary>
    /// Sets the state and visiblity of a Wall.
    /// </summary>
    /// <param name="isClosed"></param>
    /// <param name="wall"></param>
    public void SetWallState(bool isClosed, string wall) {
        // Hallway and wall of one side are always opposite in activity: opening one closes the
        // other.
        transform.parent.FindChild("Hallway" + wall).gameObject.SetActive(!isClosed);
        transform.parent.FindChild("Wall" + wall).gameObject.SetActive(isClosed);
    }

    /// <summary>
    /// Determines light settings for color blinking.
    /// </summary>
    void PulsateRoomLight(float frequencyStart, float frequencyEnd) {
        // Update blends between the current controller's colour and the attacker's.
        if (controller_ == Team.SIDE_A) {
            controllerLightColor = TeamAColor;
        }else if (controller_ == Team.SIDE_B) {
            controllerLightColor = TeamBColor;
        }else if (controller_ == Team.NO_TEAM) {
            controllerLightColor = NoTeamColor;
        } else {
            Debug.LogError("TEAM NOT FOUND!");
        }

        if (attacker_ == Team.SIDE_A) {
            attackerLightColor = TeamAColor;
        }
        else if (attacker_ == Team.SIDE_B) {
            attackerLightColor = TeamBColor;
        }
        else if (attacker_ == Team.NO_TEAM) {
            attackerLightColor = NoTeamColor;
        }
        else {
            Debug.LogError("TEAM NOT FOUND!");
        }

        // Frequency is swept from start to end as the capture timer runs down.
        lightFrequencyStart = frequencyStart;
        lightFrequencyEnd = frequencyEnd;
        pulsateLight = true;
        pulsateLightStopping = false;
    }

    void StopPulsateRoomLight(float endValue) {
        // The actual stop happens on the next Update, which sets the final colour and clears both
        // flags.
        pulsateLightStopping = true;
        lightEndValue = endValue;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the pulse so the frequency uses this frame's timer.
        UpdateCaptureTimer();

        //Interpolates correctly between colors when blinking.
        if (pulsateLight) {
            lightBlinkTimer += Time.deltaTime;
            // 0 at a full timer, 1 when empty; with start 2 and end 6, a half-spent timer gives
            // frequency 4.
            float t = 1f - captureTimer_ / CaptureTime; // normalized
            float freq = t * lightFrequencyEnd + (1 - t) * lightFrequencyStart;
            Light roomLight = transform.Find("RoomLight").GetComponent<Light>();
            // Maps the cosine into 0..1: 1 gives the controller's colour, 0 the attacker's.
            float lerpFactor = (Mathf.Cos(lightBlinkTimer * freq) + 1) / 2;

            if (!pulsateLightStopping) {
                roomLight.color = lerpFactor * controllerLightColor + (1 - lerpFactor) * attackerLightColor;
            } else {
                // endValue 0 leaves the attacker's colour, 1 the controller's.
                roomLight.color = lightEndValue * controllerLightColor + (1 - lightEndValue) * attackerLightColor;
                pulsateLight = false;
                pulsateLightStopping = false;
            }

            lastChange = lerpFactor;

        }

    }

    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info) {
        int networkStatus = 0;
        int networkController = 0;
        int networkAttacker = 0;
        float networkCaptureTimer = 0.0f;
        int networkID = 0;

        // Reading must serialize the same five fields in the same order as writing, or values land
        // in the wrong fields.
        if (stream.isWriting) {
            networkStatus   = (int)status_;
            networkController = (int)controller_;
            networkAttacker = (int)attacker_;
            networkCaptureTimer = captureTimer_;
            networkID = roomID_;

            stream.Serialize(ref networkStatus);
            stream.Serialize(ref networkController);
            stream.Serialize(ref networkAttacker);
            stream.Serialize(ref networkCaptureTimer);
            stream.Serialize(ref networkID);
        }else {
            stream.Serialize(ref networkStatus);
            stream.Serialize(ref networkController);
            stream.Serialize(ref networkAttacker);
            stream.Serialize(ref networkCaptureTimer);
            stream.Serialize(ref networkID);

            status_ = (RoomStatus)networkStatus;
            controller_ = (Team)networkController;
            attacker_ = (Team)networkAttacker;
            captureTimer_ = networkCaptureTimer;
            roomID_ = networkID;
        }
    }

    /// <summary>
    /// From the given position, checks whether or not it is inside this room.
    /// </summary>
    /// <param name="position">The position (3D coordinate) to check for.</param>
    /// <returns>
    /// True if the position is within this room and false otherwise.
    /// </returns>
    public bool CheckInside(Vector3 position) {
        return area_.Inside(position);
    }

    /// <summary>
    /// Returns the position of this room.
    /// </summary>
    /// <returns>A Vector3 object with the global position of this room.</returns>
    public Vector3 GetPosition() {
        return area_.position;
    }

    /// <summary>
    /// The room system is told first, so it sees controller_ and previousOwner_ as already changed
    /// but status_ not yet updated.
    /// </summary>
    private void ChangeStatus(RoomStatus newStatus) {
        // Inform the room system of our new status.
        roomSystem_.UpdateStatus(this, newStatus);

        // Update all cosmetic aspects if necessary.
        ResetRoomAppearance();

        if (newStatus == RoomStatus.CAPTURED) {
            // Control has been given to our attacker: Reset the timer because he is now the team defending this room.
            ResetCapture();
            // A room just made neutral is at once captured by the team that took it down, so a
            // two-step capture goes enemy to neutral to own.
            if (controller_ == Team.NO_TEAM) {
                BeginCapture(attacker_);
            } else {
                // The CAPTURED status is never stored; the room goes straight on to NO_CONFLICT or
                // CAPTURING.
                status_ = RoomStatus.NO_CONFLICT;
            }
            // A capture begun just above keeps its pulse.
            if (pulsateLight && controller_ != Team.NO_TEAM) {
                StopPulsateRoomLight(0);
            }
        } else if (newStatus == RoomStatus.CAPTURING) {
            PulsateRoomLight(2f, 6f);
            status_ = newStatus;
        } else {
            // This room has come to NO_CONFLICT or BATTLE status: it has no attackers.
            if(pulsateLight)
                StopPulsateRoomLight(1);
            status_ = newStatus;
        }
    }

    private void SendPopulationUpdate() {
        
    }

    /// <summary>
    /// Any value other than SIDE_A, NO_TEAM included, maps to SIDE_A.
    /// </summary>
    private Team EnemyTeam(Team team) {
        if (team == Team.SIDE_A) {
            return Team.SIDE_B;
        } else {
            return Team.SIDE_A;
        }
    }

    /// <summary>
    /// Call this every time an entity enters the room. Let it update the internal status.
    /// </summary>
    /// <param name="entity">
    /// The Entity object entering the room.
    /// </param>
    public void NotifyEntityEntered(Entity entity) {
        // Every time an entity enters, check what this room currently has.
        Team team = entity.team_;

        // Put this entity in a list: we can recall this later if we need it.
        if (team == Team.SIDE_A) {
            entityListTeamA.Add(entity);
        } else {
            entityListTeamB.Add(entity);
        }

        // Counters are read before being incremented at the end, so zero means this entity is its
        // team's first.
        if (status_ == RoomStatus.NO_CONFLICT) {
            // First case: Same team.
            // Are we being attacked? No attack? Then how can you attack yourself??
            if (team != controller_) {
                // Only the first entity of a non-controlling team changes status; later arrivals
                // just add to the count.
                if (entityCounters_[team] == 0) {
                    attacker_ = team;
                    // Second case: Enemy team.
                    // If there are enemies around, reset capture timer and go to battle status immediately. Else,
                    // continue with the current team.
                    if (entityCounters_[EnemyTeam(team)] == 0) {
                        // With no opponents inside the capture starts; otherwise the timer is
                        // refilled and the room goes to battle.
                        BeginCapture(team);
                    } else {
                        ResetCapture();
                        ChangeStatus(RoomStatus.BATTLE);
                    }
                }
            }
        } else if (status_ == RoomStatus.CAPTURING) {
            // Another entity has entered and is not the same team as the attacker: That room is being defended.
            // In every other case, it's being attacked.
            if (team != attacker_) {
                // Any entity not on the attacking team turns a capture into a battle, including
                // the controller's own.
                ChangeStatus(RoomStatus.BATTLE);
            }
        }

        // Modify counter
        entityCounters_[team]++;
    }

    /// <summary>
    /// Call this whenever a NPC exits the room. Let it update the internal status.
    /// </summary>
    /// <param name="entity">
    /// The Entity object exiting the room.
    /// </param>
    public void NotifyEntityExited(Entity entity) {
        // Remove this entity from the list corresponding to the team.
        Team team = entity.team_;
        if (team == Team.SIDE_A) {
            entityListTeamA.Remove(entity);
        } else {
            entityListTeamB.Remove(entity);
        }

        // Decremented before the status checks below, so zero means this team just lost its last
        // entity.
        entityCounters_[team]--;

        // If we had a battle here, a team may have lost the battle for the room: No other team is inside, so the last
        // team with at least one entity inside it is winning the battle (controlling the room).
        if (status_ == RoomStatus.BATTLE) {
            // If this team lost its last entity in the room, there are two options: Either a team was already controlling this
            // room (and that NPC was an attacker), or no team was controlling this room.
            if (entityCounters_[team] == 0) {
                if (controller_ == Team.NO_TEAM) {
                    // In a neutral battle the other side starts capturing when one side empties
                    // out.
                    BeginCapture(EnemyTeam(team));
                } else {
                    // A team was already controlling this room: Give victory to the other team. (The one "left").
                    if (team == controller_) {
                        // If the defending side leaves, the attacker captures; if the attacker
                        // leaves, the room settles back.
                        BeginCapture(attacker_);
                    } else {
                        ChangeStatus(RoomStatus.NO_CONFLICT);
                    }
                }
            }
        } else if (status_ == RoomStatus.CAPTURING) {
            // The room started being captured: If the last attacker has left, the room becomes as it was before.
            if (entityCounters_[team] == 0 && team == attacker_) {
                // Leaving the timer as it is; NO_CONFLICT restores it in UpdateCaptureTimer.
                ChangeStatus(RoomStatus.NO_CONFLICT);
            }
        }
    }

    /// <summary>
    /// For a given team, get the number of entities from that team are in this room.
    /// </summary>
    /// <param name="team">
    /// The Team ID: e.g. SIDE_A, SIDE_B, NO_TEAM
    /// </param>
    /// <returns>
    /// Integer number representing the number of NPCs inside this room corresponding to the given team.
    /// </returns>
    public int GetPopulation(Team team) {
        // Throws for a team key not seeded in Start.
        return entityCounters_[team];
    }

    /// <summary>
    /// Begins a capturing of this room by the desired attacker.
    /// </summary>
    /// <param name="attacker">
    /// The team that will attack this room. (ideally, there is only one team inside)
    /// </param>
    void BeginCapture(Team attacker) {
        attacker_ = attacker;
        ChangeStatus(RoomStatus.CAPTURING);
    }

	/// <summary>
	/// Resets the capture timer of this room.
	/// </summary>
	void ResetCapture()
	{
		captureTimer_ = CaptureTime;
	}

	/// <summary>
	/// Updates the capture timer based on status.
	/// </summary>
	void UpdateCaptureTimer()
	{
		if(status_ == RoomStatus.CAPTURING)
		{
			captureTimer_ -= Time.deltaTime;
			// On expiry a neutral room goes to the attacker and an owned room becomes neutral.
			if(captureTimer_ <= 0.0f)
			{
                // Is the status mid-capture
                if (controller_ == Team.NO_TEAM) {
                    // Set before ChangeStatus so the room system can tell which team lost the
                    // room.
                    previousOwner_ = controller_;
                    controller_ = attacker_;
                    ChangeStatus(RoomStatus.CAPTURED);
                } else {
                    // Lost for whatever reason
                    previousOwner_ = controller_;
                    controller_ = Team.NO_TEAM;
                    ChangeStatus(RoomStatus.CAPTURED);
				}
			}
		}
        else if (status_ == RoomStatus.BATTLE)
        {
            // Not very organized, but, if defending team can not defend because his NPC was killed or because of an attack
            // that lasted too long, the attacking team will take over after some time, regardless of the number of NPCs attacking.
            captureTimer_ += Time.deltaTime * captureTimerDefendingRestoreRatio_;
            if (captureTimer_ > CaptureTime) {
                captureTimer_ = CaptureTime;
            }
        } 
        else if (status_ == RoomStatus.NO_CONFLICT) {
            // Restore the capture timer to its full point if there is no attack.
            captureTimer_ += Time.deltaTime * captureTimerNoConflictRestoreRatio_;
            if (captureTimer_ > CaptureTime) {
                captureTimer_ = CaptureTime;
            }
        }
    }

    // Sets the ID of this room.
    public void SetRoomID(int id) {
        roomID_ = id;
    }

    // Gets the ID of this room.
    public int GetRoomID() {
        return roomID_;
    }
    #endregion

}
