using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out one mission at a time, waits between missions, and keeps kill-streak statistics; the
/// missions reach the scene through the static fields set in Awake and Start.
/// </summary>
public class PlayerFPSObjectives : MonoBehaviour {
	public const float timeBetweenMissions = 4.0f;
	public const float timeToDisplayCompletion = 3.0f;
	public const string timerFloatFormat = "F0";

	public Statistics stats { get; private set; }

	/// <summary>
	/// Each mission reports its finish by returning true from Update, and only after the completion
	/// text has been shown for timeToDisplayCompletion seconds.
	/// </summary>
	private abstract class Mission {
		public bool completed = false;
		protected float timer = 0.0f;
		protected string missionName = "Invalid Mission";
		protected string status = "Invalid Status";

		public abstract bool Update();
		/// <summary>
		/// Returns a new active mission, or null when no target could be found.
		/// </summary>
		public abstract Mission Clone();

		public override string ToString() {
			return missionName + "\n" + status + "\n";
		}
	}

	/*
	 * Mission: Capture a Room
	 * -----------------------
	 * Among the rooms held by the enemy team or by no team, pick the one
	 * closest to the player along the room paths.
	 */
	private class Mission_Capture : Mission {
		private Team ownerNeeded;
		private int roomID = -1;

		/// <summary>
		/// Passing false builds an inactive template that picks no room and leaves the marker
		/// alone, so Start can build one before a player location exists.
		/// </summary>
		public Mission_Capture(bool active = true) {
			if (active) {
				// Find a good room, then move the objective marker there.
				roomID = GetRoom(gameData.playerTeam);
				if (roomID != -1) {
					objectiveMarker.renderer.enabled = true;
					Vector3 pos = roomSystem.GetRoomByID (roomID).transform.position;
					pos.y = objectiveMarker.position.y;
					objectiveMarker.position = pos;
				}
			}
			ownerNeeded = gameData.playerTeam;
			missionName = "Mission: Capture Room";
			status = "Status: Room not captured";
		}

		public override bool Update() {
			timer += Time.deltaTime;

			if (completed) {
				if (timer > timeToDisplayCompletion) {
					return true;
				}
			} else { // Check if we completed the mission
				// This assumes roomID is valid; Clone returns null whenever GetRoom gave -1.
				if (roomSystem.GetRoomByID(roomID).controller_ == ownerNeeded) {
					completed = true;
					// The timer restarts here so it measures how long the completion text has been
					// shown.
					timer = 0.0f;
					objectiveMarker.renderer.enabled = false;
					status = "Status: Room captured\nCOMPLETE!";
				}
			}

			return false;
		}
		
		public override Mission Clone() {
			// Building the clone with active set chooses a room and moves the marker, and it can
			// call Reset when too few rooms are left.
			Mission_Capture clone = new Mission_Capture(true);
			// If no room could be found, no mission is assigned.
			if (clone.roomID == -1) {
				return null;
			}
			return new Mission_Capture();
		}

		private int GetRoom(Team team) {
			// Start at our current room
			Room closestRoom = playerStatus.GetComponent<Entity>().room_;
			HallwayZone closestHallway = playerStatus.GetComponent<Entity>().hallway_;
			
			if (closestRoom == null && closestHallway == null) {
				Debug.LogError("Player not in room or hallway");
				return -1;
			} else if (closestRoom == null) {
				closestRoom = closestHallway.roomA;
			}

			// Collect the enemy rooms and the rooms held by no team.
			List<Room> rooms;
			if (team == Team.SIDE_A) {
				rooms = roomSystem.GetControlledRooms(Team.SIDE_B);
			} else {
				rooms = roomSystem.GetControlledRooms(Team.SIDE_A);
			}
			rooms.AddRange(roomSystem.GetControlledRooms(Team.NO_TEAM));
			
			// 'closest' is queryable by distance for each controlled room.
			SortedList<int, int> closest = new SortedList<int, int>();
			foreach(Room room in rooms) {
				int distance = 0;
				int roomID = room.GetRoomID();
				// bestPath maps a destination ID to the next room on the way, so each hop adds one
				// to the distance; a room two hops away gives 1.
				Room roomChecking = closestRoom.bestPath[roomID];
				
				// Follow the best path until it reaches the room concerned.
				while (roomChecking.GetRoomID() != roomID) {
					roomChecking = roomChecking.bestPath[roomID];
					distance ++;
				}
				
				// Keep only the first room found at each distance.
				if (!closest.ContainsKey(distance)) {
					closest.Add(distance, roomID);
				}
			}
			
			// Handle the case of running out of rooms to capture
			if (closest.Count < 3) {
				playerStatus.GetComponent<PlayerFPSObjectives>().Reset();
				return -1;
			}
			
			// Capture the closest room.
			return closest.Values[0];
		}
	}

	/* 
	 * Mission: Defend a Room
	 * -----------------------
	 * Pick a room owned by the player's team: a contested room if there is one,
	 * otherwise the one farthest from the player along the room paths.
	 */
	private class Mission_Defend : Mission {
		private Team ownerNeeded;
		private int roomID = -1;
		private float timeNeeded = 60.0f;

		public Mission_Defend(bool active = true) {
			if (active) {
				// Find a good room, then move the objective marker there.
				roomID = GetRoom(gameData.playerTeam);
				if (roomID != -1) {
					objectiveMarker.renderer.enabled = true;
					Vector3 pos = roomSystem.GetRoomByID (roomID).transform.position;
					pos.y = objectiveMarker.position.y;
					objectiveMarker.position = pos;
				}
			}
			ownerNeeded = gameData.playerTeam;
			missionName = "Mission: Defend Room";
			status = "Status: Room owned";
		}

		public override bool Update() {
			timer += Time.deltaTime;

			if (completed) {
				if (timer > timeToDisplayCompletion) {
					return true; 
				}
			} else { // Check if we completed the mission
				// With timeNeeded at 60, the mission ends once 60 seconds have gone by, and
				// whoever owns the room at that moment decides success or failure.
				if (timeNeeded - timer <= 0) {
					completed = true;
					timer = 0.0f;
					objectiveMarker.renderer.enabled = false;
					if (roomSystem.GetRoomByID(roomID).controller_ == ownerNeeded) {
						status = "Status: Room owned\nCOMPLETE!";
					} else {
						status = "Status: Room not owned\nFAILED!";
					}
				} else {
					status = "Time remaining: " + (timeNeeded - timer).ToString(timerFloatFormat);
				}
			}

			return false;
		}

		public override Mission Clone() {
			Mission_Defend clone = new Mission_Defend(true);
			// If no room could be found, no mission is assigned.
			if (clone.roomID == -1) {
				return null;
			}
			return clone;
		}

		private int GetRoom(Team team) {
			// Start at our current location in the room graph.
			Room closestRoom = playerStatus.GetComponent<Entity>().room_;
			HallwayZone closestHallway = playerStatus.GetComponent<Entity>().hallway_;
			
			if (closestRoom == null && closestHallway == null) {
				Debug.LogError("Player not in room or hallway");
				return -1;
			} else if (closestRoom == null) {
				closestRoom = closestHallway.roomA;
			}

			// Get a list of rooms to defend.
			List<Room> rooms = roomSystem.GetControlledRooms(team);

			// 'closest' is queryable by distance for each controlled room.
			SortedList<int, int> closest = new SortedList<int, int>();
			foreach(Room room in rooms) {
				int distance = 0;
				int roomID = room.GetRoomID();
				
				// First check for a contested room, there can only be one.
				if (room.status_ == RoomStatus.BATTLE || room.status_ == RoomStatus.CAPTURING) {
					// int.MaxValue sorts last, so picking the final entry picks the contested
					// room; the break stops the scan, and the check for three lets it through.
					closest.Add (int.MaxValue, roomID);
					break;
				}
				
				// Otherwise, we choose based on distance (closest{int, int}).
				Room roomChecking = closestRoom.bestPath[roomID];
				
				// Follow the best path until it reaches the room concerned.
				while (roomChecking.GetRoomID() != roomID) {
					roomChecking = roomChecking.bestPath[roomID];
					distance ++;
				}
				
				// Keep only the first room found at each distance.
				if (!closest.ContainsKey(distance)) {
					closest.Add(distance, roomID);
				}
			}

			// Handle the case of not having 3 rooms to defend.
			if (closest.Count < 3 && !closest.ContainsKey(int.MaxValue)) {
				playerStatus.GetComponent<PlayerFPSObjectives>().Reset();
				return -1;
			}
			
			// Defend the contested room, or else the farthest one.
			return closest.Values[closest.Count - 1];
		}
	}

	/*
	 * Mission: Kill X Drones in Y time
	 * --------------------------------
	 */
	private class Mission_KillBots : Mission {
		private int botsKilled = 0;
		private int botsNeeded;
		private float timeNeeded = 60.0f;

		public Mission_KillBots(bool active = true) {
			if (active) {
				// Below level 2 this sets the reset flag, so AssignMission throws away this
				// mission even though it is already subscribed.
				if (playerStatus.level < 2) {
					playerStatus.GetComponent<PlayerFPSObjectives>().Reset();
				}
				playerStatus.PlayerKilledABot += ActOnBotKill;
				objectiveMarker.renderer.enabled = false;
			}
			botsNeeded = 10;
			missionName = "Mission: Destroy Bots";
			status = "Status: " + botsKilled + " / " + botsNeeded + " bots\n" +
				"Time remaining: " + timeNeeded.ToString(timerFloatFormat);
		}

		/// <summary>
		/// The finalizer runs only when the garbage collector picks the object up, and the event's
		/// reference keeps the object alive until then.
		/// </summary>
		~Mission_KillBots () {
			playerStatus.PlayerKilledABot -= ActOnBotKill;
		}

		public override bool Update() {
			timer += Time.deltaTime;

			if (completed) {
				if (timer > timeToDisplayCompletion) {
					return true; 
				}
			} else { // Check if we completed the mission
				if (timeNeeded - timer <= 0.0f) {
					completed = true;
					timer = 0.0f;
					if (botsKilled >= botsNeeded) {
						status = "Status: " + botsKilled + " / " + botsNeeded + 
							" in " + timeNeeded.ToString(timerFloatFormat) +
							"\nCOMPLETE!";
					} else {
						status = "Status: " + botsKilled + " / " + botsNeeded + 
							" in " + timeNeeded.ToString(timerFloatFormat) +
							"\nFAILED!";
					}
				} else {
					status = "Status: " + botsKilled + " / " + botsNeeded + " bots\n" +
						"Time remaining: " + (timeNeeded - timer).ToString(timerFloatFormat);
				}
			}
		
			return false;
		}

		public override Mission Clone() {
			return new Mission_KillBots();
		}

		private void ActOnBotKill () {
			botsKilled ++;
		}
	}

	private Mission currentMission = null;
	private float timeSinceLastMission = 0.0f;
	/// <summary>
	/// Set by Reset while Clone is running, and read by AssignMission just after.
	/// </summary>
	private bool reset;
	private List<Mission> completedMissions = new List<Mission>();
	private List<Mission> baseMissions = new List<Mission>();

	public class Statistics { 
		public Statistics(AudioClip[] streakComboSounds) {
			killComboSounds = streakComboSounds;
			playerStatus.PlayerKilledABot += ActOnBotKill;
		}

		~Statistics() {
			playerStatus.PlayerKilledABot -= ActOnBotKill;
		}

		public int killsTotal { get; private set; }
		public int streak{ get; private set; }
		public int streakHighest { get; private set; }
		public float streakTimer { get; private set; }
		private float streakTimeout;
		private AudioClip[] killComboSounds;

		public void Update() {
			// streakTimeout is never assigned, so it stays 0; the streak clears once streakTimer
			// goes below zero.
			if (streakTimer < streakTimeout) {
				streakTimer = 0.0f;
				streak = 0;
			} else if (streak != 0) {
				streakTimer -= Time.deltaTime;
			}
		}

		public void ActOnBotKill() {
			killsTotal ++;
			streak ++;
			// Each kill resets the streak window to 5 seconds.
			streakTimer = 5.0f;
			if (streak > streakHighest) {
				streakHighest = streak;
			}
			// Streaks above 6 use the last sound, so killComboSounds needs at least seven entries.
			audioSource.PlayOneShot(killComboSounds[streak > 6 ? 6:streak]);
		}
	};

	public bool ActiveMission() {
		return !(currentMission == null);
	}

	private const int streakSoundCount = 7;
	public AudioClip[] killComboSounds = new AudioClip[streakSoundCount];
	private static GameData gameData;
	private static FPSPlayerStatus playerStatus;
	private static RoomSystem roomSystem;
	private static Transform objectiveMarker;
	private static AudioSource audioSource;

	private void Awake() {
		// Set in Awake so the missions and Statistics created in Start can already use
		// playerStatus.
		playerStatus = GetComponent<FPSPlayerStatus>();
	}

	private void Start() {
		gameData = FindObjectOfType(typeof(GameData)) as GameData;
		roomSystem = FindObjectOfType(typeof(RoomSystem)) as RoomSystem;
		objectiveMarker = GameObject.FindGameObjectWithTag("PlayerObjectiveMarker").transform;
		audioSource = GetComponent<AudioSource>();
		stats = new Statistics(killComboSounds);

		baseMissions.Add(new Mission_Capture(false));
		baseMissions.Add(new Mission_Defend(false));
		baseMissions.Add(new Mission_KillBots(false));
	}

	/// <summary>
	/// Skipping a mission does not reset timeSinceLastMission.
	/// </summary>
	private void Update() {
		// Quick skip current mission
		if (Input.GetButtonDown ("NextMission")) {
			AssignMission ();
		}

		if (currentMission == null) {
			timeSinceLastMission += Time.deltaTime;
			if (timeSinceLastMission > timeBetweenMissions) {
				AssignMission ();
				timeSinceLastMission = 0.0f;
			}
		} else if (currentMission.Update()) {
			completedMissions.Add (currentMission);
			currentMission = null;
			// Reached for failed missions as well, since Update returns true after either outcome.
			playerStatus.OnMissionCompletion(1500);
		}

		stats.Update();
	}

	public void DrawObjectiveGUI() {
		if (currentMission != null) {
			GUILayout.Box(currentMission.ToString());
		} else {
			GUILayout.Box("No Active Mission");
		}
	}

	public void ObjectiveGUIWindowFunc(int windowID) {
		if (currentMission != null) {
			GUILayout.Label(currentMission.ToString());
		} else {
			GUILayout.Label("No Active Mission");
		}
	}

	private void AssignMission() {
		if (currentMission != null) {
			Debug.LogWarning("Assigning new mission when current mission active.");
		}
		// A picked template may give null or set the reset flag, and either leaves no mission; the
		// gap timer then tries again.
		currentMission = baseMissions[Random.Range(0, baseMissions.Count)].Clone();
		if (reset) {
			currentMission = null;
			reset = false;
		}
	}

	// Used when a mission could not be assigned.
	public void Reset() {
		currentMission = null;
		reset = true;
	}
};
