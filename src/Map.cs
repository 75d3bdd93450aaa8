/*
 * Holds a map's rooms, each with a position, owning team and a neighbor flag per wall, and saves
 * or loads it as XML named after name: saving under the persistent data path, loading from
 * Resources/Maps.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class Map {

    public class Room{
		public int id;
		public Vector3 pos;
		public Team controller;

		private static int idCount;

		public bool[] neighbors = new bool[(int)Wall.WALL_NUM];

		public int SetNextID() {
			// The counter is static, so ids keep rising across every room numbered, starting at 0.
			id = idCount++;
			return id;
		}
	}


	public int version = 1;
	public string name = "DefaultMap";

	public int[] baseRoomID = new int[2] {0,1};

	public List<Room> rooms = new List<Room>();

    public Map() {
    }

    //Serializes the current Map object.
    public void Serialize() {

        XmlSerializer serializer = new XmlSerializer(typeof(Map));
        using TextWriter textWriter = new StreamWriter(Application.persistentDataPath + "/" + name + ".xml");
        serializer.Serialize(textWriter, this);
        textWriter.Close();
    }

    //Deserializes the data stored in the selected file.
    public void Deserialize() {
        XmlSerializer serializer = new XmlSerializer(typeof(Map));
        using FileStream stream = new FileStream(Application.dataPath + "/Resources/Maps/" + name + ".xml", FileMode.Open, FileAccess.Read, FileShare.Read);
        Map m = (Map)serializer.Deserialize(stream);

        // Fields are copied from the loaded map, since this object itself can't be replaced.
        version = m.version;
        name = m.name;
        baseRoomID = m.baseRoomID;
        rooms = m.rooms;

        stream.Close();
    } 
}
