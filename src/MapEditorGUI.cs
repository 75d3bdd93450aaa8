/*
 * Edits a map of hexagonal rooms in the scene and keeps currentMap.rooms and roomList in step,
 * since PlaceRoom adds each room to both and spawns its prefab. Start runs Reset, which makes a
 * fresh Map holding one room at the origin. Update finds the room under the object tagged
 * Selected. OnGUI then draws buttons for that room: one cycles its controller, and one per wall
 * opens or closes a hallway or adds a neighbour room. The toolbar menus name, save and load the
 * map.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapEditorGUI : MonoBehaviour
{
	/// <summary>
	/// Only Select is acted on in OnGUI; the Edit menu just switches between the three.
	/// </summary>
	private enum RoomTool
	{
		Place,
		Remove,
		Select,
	};
	
	//Always displayed
	private string[] toolbarStrings = new string[] {"File", "Edit", " Map Settings", "Preferences"};
	
	//Current Map
	private RoomTool currentRoomTool;
	private int toolbarSetting;
	private Map currentMap;
	
	/// <summary>
	/// Ties a map room to its scene object. neighborExists marks the walls that have an adjacent
	/// room, while room.neighbors holds which of those walls are open.
	/// </summary>
	private class EditableRoom
	{
		public Map.Room room;
		public GameObject roomDisplay;
		public bool [] neighborExists = new bool[(int)Wall.WALL_NUM];
	}
	
	//Current state vars
	private List<EditableRoom> roomList = new List<EditableRoom>();
	private GameObject selectedObj;
	private EditableRoom selectedRoom;
	
	private void Start() 
	{
		Reset();
	}
	
	private void Update() 
	{
		// The tagged object's parent becomes selectedObj, and that parent's own parent must be one
		// room's display. With no match, selectedObj is cleared so OnGUI draws no room buttons.
		selectedObj = GameObject.FindWithTag("Selected");
		if(selectedObj)
		{
			selectedObj = selectedObj.transform.parent.gameObject;
			
			selectedRoom = null;
			GameObject roomObj = selectedObj.transform.parent.gameObject;
			foreach(EditableRoom er in roomList)
			{
				if(er.roomDisplay == roomObj)
				{
					selectedRoom = er;
					break;
				}
			}
			if(selectedRoom == null)
			{
				selectedObj = null;
			}
		}
	}
	
	private void Reset()
	{
		currentMap = new Map();
		currentRoomTool = RoomTool.Select;
		
		PlaceRoom(new Vector3(0, 0, 0), new bool[(int)Wall.WALL_NUM]);
	}
	
	private EditableRoom PlaceRoom(Vector3 pos, bool[] neighbors)
	{
		Map.Room maproom = new Map.Room();
		maproom.pos = pos;
		maproom.neighbors = neighbors;
		currentMap.rooms.Add(maproom);
		
		EditableRoom eroom = new EditableRoom();
		eroom.room = maproom;
		// The prefab is turned -90 degrees about the Y axis and placed at the map room's position.
		eroom.roomDisplay = Instantiate(Resources.Load("Prefabs/HexagonRoom2"), maproom.pos, new Quaternion(0f, -0.7071068f, 0f, 0.7071068f)) as GameObject;
		roomList.Add(eroom);
		
		Room room = eroom.roomDisplay.transform.GetComponentInChildren<Room>();
		room.SetWallState(false, "A");
		room.SetWallState(false, "B");
		room.SetWallState(false, "C");
		room.SetWallState(false, "D");
		room.SetWallState(false, "E");
		room.SetWallState(false, "F");
		
		return eroom;
	}
	
	/// <summary>
	/// Each existing room within 80 units gets two marks: the wall facing it is set in the result,
	/// and its own opposite wall is set in its neighborExists.
	/// </summary>
	private bool[] OpenAdjacentRooms(Vector3 worldPos)
	{
		bool [] ret = new bool[(int)Wall.WALL_NUM];
		float errorRadius = 80f;
		
		foreach (EditableRoom er in roomList) 
		{
			Vector3 closeness = er.room.pos-worldPos;
			if(closeness.magnitude < errorRadius)
			{
				// Atan2(z, x) gives the direction from the new position to that room, which
				// RoomSystem.AngleToWall turns into a wall.
				Wall w = RoomSystem.AngleToWall(Mathf.Atan2(closeness.z, closeness.x));
				ret[(int)w] = true;
				er.neighborExists[(int)RoomSystem.OppositeWall(w)] = true;
			}
		}
		
		return ret;
	}
	
	private void OnGUI()
	{
		toolbarSetting = GUILayout.Toolbar(toolbarSetting, toolbarStrings);
		
		switch(toolbarSetting)
		{
			case 0:
				DrawFileMenu();
				break;
				
			case 1:
				DrawEditMenu();
				break;
				
			case 2:
				DrawMapSettingsMenu();
				break;
				
			case 3:
				DrawPreferencesMenu();
				break;
				
			default:
				break;
		}
		
		if(selectedObj)
		{
			Vector3 worldPos = selectedObj.transform.position;
			// WorldToScreenPoint uses the Camera on this GameObject and its y grows upward, so the
			// buttons use Screen.height minus y to get GUI coordinates.
			Vector3 pt = camera.WorldToScreenPoint(worldPos);
			if(currentRoomTool == RoomTool.Select)
			{
				if(GUI.Button( new Rect( pt.x-30, Screen.height-pt.y-25, 60, 25), selectedRoom.room.controller.ToString()))
				{
					// Each click cycles the controller from SIDE_A to SIDE_B to NO_TEAM and back
					// to SIDE_A.
					if(selectedRoom.room.controller == Team.SIDE_A)
					{
						selectedRoom.room.controller = Team.SIDE_B;
					}
					else if(selectedRoom.room.controller == Team.SIDE_B)
					{
						selectedRoom.room.controller = Team.NO_TEAM;
					}
					else if(selectedRoom.room.controller == Team.NO_TEAM)
					{
						selectedRoom.room.controller = Team.SIDE_A;
					}
				}
				
				// Walls are visited from -90 degrees in steps of -60, so wall 0 is at -90, wall 1
				// at -150 and wall 2 at -210. Hallway buttons sit at half this distance, on the
				// shared wall, and Add buttons sit at the full distance, on the neighbour's
				// centre.
				float dist = 69.662f;
				float buttonSize = 50;
				float angle = -Mathf.PI/2;
				for(int i = 0; i < (int)Wall.WALL_NUM; i++)
				{
					if(selectedRoom.neighborExists[i])
					{
						Vector3 newPos = selectedRoom.room.pos + new Vector3((dist/2)*Mathf.Cos(angle), 0, ((dist/2)*Mathf.Sin(angle)));
						Vector3 pt2 = camera.WorldToScreenPoint(newPos);
						Rect buttonRect = new Rect( pt2.x-buttonSize/2, -pt2.y-buttonSize/2+Screen.height, buttonSize, buttonSize);
						string result = "YouShouldSetTheButtonText!";
						if(selectedRoom.room.neighbors[i])
						{
							result = "Open";
						}
						else
						{
							result = "Close";
						}
						if(GUI.Button(buttonRect, result))
						{
							selectedRoom.room.neighbors[i] = !selectedRoom.room.neighbors[i];
							selectedRoom.roomDisplay.transform.GetComponentInChildren<Room>().SetWallHallway(selectedRoom.room.neighbors[i], (Wall)i);
						}
					}
					else
					{
						Vector3 newPos = selectedRoom.room.pos + new Vector3((dist)*Mathf.Cos(angle), 0, ((dist)*Mathf.Sin(angle)));
						Vector3 pt2 = camera.WorldToScreenPoint(newPos);
						Rect buttonRect = new Rect( pt2.x-buttonSize/2, -pt2.y+Screen.height-buttonSize/2, buttonSize, buttonSize);
						if(GUI.Button(buttonRect, "Add"))
						{
							// OpenAdjacentRooms runs before PlaceRoom, so the new room never finds
							// itself. The selected room, at 69.662 units, falls inside the 80-unit
							// radius and is marked, and the result becomes the new room's
							// neighborExists. The new room's walls all start closed.
							selectedRoom.neighborExists[i] = true;
							bool [] adjacentrooms = OpenAdjacentRooms(newPos);
							bool [] toNeighbors = new bool[(int)Wall.WALL_NUM];
							EditableRoom er = PlaceRoom(newPos, toNeighbors);
							er.neighborExists = adjacentrooms;
						}
					}
					
					angle -= Mathf.PI/3;
				}
			}
		}
	}
	
	private void DrawFileMenu()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Map Name:");
		// The path and .xml are only shown beside the name field; Save and Load call the map's own
		// Serialize and Deserialize.
		GUILayout.Label(Application.persistentDataPath + "/");
		currentMap.name = GUILayout.TextField(currentMap.name);
		GUILayout.Label(".xml");
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Save"))
		{
			currentMap.Serialize();
		}
		
		if(GUILayout.Button("Load"))
		{
			currentMap.Deserialize();
		}
		GUILayout.EndHorizontal();
	}
	
	private void DrawEditMenu()
	{
		GUILayout.Label("Current Tool: " + currentRoomTool.ToString());
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Place Room"))
		{
			currentRoomTool = RoomTool.Place;
		}
		
		if(GUILayout.Button("Remove Room"))
		{
			currentRoomTool = RoomTool.Remove;
		}
		
		if(GUILayout.Button("Select Room"))
		{
			currentRoomTool = RoomTool.Select;
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		
		if(GUILayout.Button("Reset Room"))
		{
			// The rooms in the scene go with the old map, and the editor starts over as it began.
			foreach(EditableRoom er in roomList)
				Destroy(er.roomDisplay);
			roomList.Clear();
			Reset();
		}
	}
	
	private void DrawMapSettingsMenu()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Map Name:");
		currentMap.name = GUILayout.TextField(currentMap.name);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Rooms:");
		GUILayout.Box(currentMap.rooms.Count.ToString());
		GUILayout.EndHorizontal();
	}
	
	private void DrawPreferencesMenu()
	{
		// The Preferences tab shows one button whose press is ignored.
		GUILayout.Button("Nothing!");
	}
	
}
