// Rules that need no scene: the command list's frames and order, the wall angles, the map file.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class RulesTests
{
    class Probe : Command
    {
        readonly List<string> log;
        readonly string label;
        readonly CommandList list;
        public Probe(List<string> log, string label, CommandList list) { this.log = log; this.label = label; this.list = list; }
        public override void EnactCommand() => log.Add(label + "@" + list.frameCounter);
        public override void Request(NetworkView netView) { }
        public override void Accept(NetworkView netView) { }
    }

    [Fact]
    public void CommandsRunOnTheirFrameInTheOrderRequested()
    {
        Engine.Reset();
        var list = new GameObject("Commands").AddComponent<MasterCommandList>();
        Engine.Frame();
        var log = new List<string>();
        list.RequestCommand(new Probe(log, "A", list));
        for (int i = 0; i < 5; i++) Engine.Frame();
        list.RequestCommand(new Probe(log, "B", list));
        list.RequestCommand(new Probe(log, "C", list));
        for (int i = 0; i < 9; i++) Engine.Frame();
        Assert.Equal(new[] { "A@11" }, log);
        for (int i = 0; i < 5; i++) Engine.Frame();
        Assert.Equal(new[] { "A@11", "B@16", "C@16" }, log);
    }

    [Fact]
    public void AnglesMapToTheSixWallsAndEachWallHasItsOpposite()
    {
        float sector = Mathf.PI / 3;
        Assert.Equal(Wall.WALL_E, RoomSystem.AngleToWall(sector / 2));
        Assert.Equal(Wall.WALL_D, RoomSystem.AngleToWall(sector * 1.5f));
        Assert.Equal(Wall.WALL_C, RoomSystem.AngleToWall(sector * 2.5f));
        Assert.Equal(Wall.WALL_F, RoomSystem.AngleToWall(0));
        Assert.Equal(Wall.WALL_A, RoomSystem.AngleToWall(-sector * 1.5f));
        Assert.Equal(Wall.WALL_B, RoomSystem.AngleToWall(-sector * 2.5f));
        Assert.Equal(Wall.WALL_D, RoomSystem.OppositeWall(Wall.WALL_A));
        Assert.Equal(Wall.WALL_E, RoomSystem.OppositeWall(Wall.WALL_B));
        Assert.Equal(Wall.WALL_C, RoomSystem.OppositeWall(Wall.WALL_F));
    }

    [Fact]
    public void AMapWrittenBySerializeIsReadBackByDeserialize()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        Application.persistentDataPath = folder;
        var map = new Map { name = "Trial" };
        map.rooms.Add(new Map.Room { pos = new Vector3(69.662f, 0, 0), controller = Team.SIDE_B, neighbors = new[] { true, false, false, true, false, false } });
        map.Serialize();

        string dataPath = Application.dataPath;
        Directory.CreateDirectory(Path.Combine(folder, "Resources/Maps"));
        File.Copy(Path.Combine(folder, "Trial.xml"), Path.Combine(folder, "Resources/Maps/Trial.xml"));
        Application.dataPath = folder;
        try
        {
            var read = new Map { name = "Trial" };
            read.Deserialize();
            Map.Room room = Assert.Single(read.rooms);
            Assert.Equal(69.662f, room.pos.x, 3);
            Assert.Equal(Team.SIDE_B, room.controller);
            Assert.Equal(new[] { true, false, false, true, false, false }, room.neighbors);
        }
        finally { Application.dataPath = dataPath; }
    }
}
