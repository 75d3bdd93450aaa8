// Rules that need no scene: the command list's frames and order, the wall angles, the map file.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Probe records its label and the list's frame counter at the moment it is enacted, so the
    /// test can see when each command ran. Its network hooks do nothing.
    /// </summary>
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
        // The engine is reset first so that the frame counter and scene start from a known state.
        Engine.Reset();
        var list = new GameObject("Commands").AddComponent<MasterCommandList>();
        Engine.Frame();
        var log = new List<string>();
        list.RequestCommand(new Probe(log, "A", list));
        // A is requested one frame after the list exists and runs at frame 11. B and C are
        // requested five frames after A and run at frame 16, five frames after A ran. So each
        // command runs a fixed number of frames after its request, and commands due on the same
        // frame run in the order they were requested.
        for (int i = 0; i < 5; i++) Engine.Frame();
        list.RequestCommand(new Probe(log, "B", list));
        list.RequestCommand(new Probe(log, "C", list));
        // Nine frames on, only A has run, because B and C are not yet due.
        for (int i = 0; i < 9; i++) Engine.Frame();
        Assert.Equal(new[] { "A@11" }, log);
        for (int i = 0; i < 5; i++) Engine.Frame();
        Assert.Equal(new[] { "A@11", "B@16", "C@16" }, log);
    }

    [Fact]
    public void AnglesMapToTheSixWallsAndEachWallHasItsOpposite()
    {
        // Each sixth of a turn is one wall. The test angles sit in the middle of their sectors,
        // except 0, which the test assigns to WALL_F.
        float sector = Mathf.PI / 3;
        Assert.Equal(Wall.WALL_E, RoomSystem.AngleToWall(sector / 2));
        Assert.Equal(Wall.WALL_D, RoomSystem.AngleToWall(sector * 1.5f));
        Assert.Equal(Wall.WALL_C, RoomSystem.AngleToWall(sector * 2.5f));
        Assert.Equal(Wall.WALL_F, RoomSystem.AngleToWall(0));
        Assert.Equal(Wall.WALL_A, RoomSystem.AngleToWall(-sector * 1.5f));
        Assert.Equal(Wall.WALL_B, RoomSystem.AngleToWall(-sector * 2.5f));
        // Opposite walls are three steps apart, as in the pairs A–D, B–E and C–F.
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
        // Serialize writes Trial.xml into the persistent data folder. Deserialize reads from
        // Resources/Maps under the data path, so the file is copied there before reading.
        map.Serialize();

        string dataPath = Application.dataPath;
        Directory.CreateDirectory(Path.Combine(folder, "Resources/Maps"));
        File.Copy(Path.Combine(folder, "Trial.xml"), Path.Combine(folder, "Resources/Maps/Trial.xml"));
        Application.dataPath = folder;
        // The data path is restored in finally so that later tests see the original path even if
        // an assertion fails.
        try
        {
            var read = new Map { name = "Trial" };
            read.Deserialize();
            Map.Room room = Assert.Single(read.rooms);
            Assert.Equal(69.662f, room.pos.x, 3);
            Assert.Equal(Team.SIDE_B, room.controller);
            // The room's position, owner and neighbour flags must all come back the same from the
            // XML, with position checked to three decimals.
            Assert.Equal(new[] { true, false, false, true, false, false }, room.neighbors);
        }
        finally { Application.dataPath = dataPath; }
    }
}

// The rules under the match: shares, room states and the command list's error path.
public class MatchRulesTests
{
    [Fact]
    public void SharesStayWithinAHundredAndSpawnOnlyInOwnRooms()
    {
        var play = Play.Match();
        BotTeamController a = Play.Team(Team.SIDE_A);
        int home = Play.RoomAt(0, -139.3f).GetRoomID(), center = Play.RoomAt(0, 0).GetRoomID();
        // With 70 on the center, adding 40 elsewhere would pass 100, so that call is refused with
        // a log line. A negative share and an unknown room ID are refused the same way.
        Assert.True(a.SetTargetDistribution(center, 70));
        Assert.Contains("above 100%", play.Do("wait 0") + CaptureLog(play, () => Assert.False(a.SetTargetDistribution(home, 40))));
        Assert.Contains("set to -1", CaptureLog(play, () => Assert.False(a.SetTargetDistribution(home, -1))));
        Assert.Contains("unknown room 99", CaptureLog(play, () => Assert.False(a.SetTargetDistribution(99, 10))));
        // Spawn shares may be set only in rooms the team owns: the center is refused, and the home
        // room accepts 60, leaving 40.
        Assert.False(a.SetSpawnDistribution(center, 10));
        Assert.True(a.SetSpawnDistribution(home, 60));
        Assert.Equal(40, a.GetRemainingSpawnSupply());
        // Losing the home room releases its 60 spawn share and lowers the wave size to 1.
        a.LoseRoom(home);
        Assert.Equal(100, a.GetRemainingSpawnSupply());
        Assert.Equal(1, a.botsPerWave_);
    }

    static string CaptureLog(Play play, System.Action action)
    {
        // Only the text written during the action is returned, cut from the output length recorded
        // before the action.
        int start = play.Out.ToString().Length;
        action();
        return play.Out.ToString().Substring(start);
    }

    [Fact]
    public void RoomsGoToBattleWithBothSidesAndAnOwnedRoomFallsThroughNeutral()
    {
        var play = Play.Match();
        Room room = Play.RoomAt(0, 0);
        Entity a = (Entity)Object.Instantiate(Play.Team(Team.SIDE_A).botPrefab_);
        Entity b = (Entity)Object.Instantiate(Play.Team(Team.SIDE_B).botPrefab_);
        a.gameObject.SetActive(false);
        b.gameObject.SetActive(false);
        a.team_ = Team.SIDE_A;
        b.team_ = Team.SIDE_B;
        // One side alone in a room means it is capturing, and both sides together mean battle.
        // When the defender leaves, the room goes back to capturing by side A, and it ends with no
        // conflict once side A leaves too.
        room.NotifyEntityEntered(a);
        Assert.Equal(RoomStatus.CAPTURING, room.status_);
        room.NotifyEntityEntered(b);
        Assert.Equal(RoomStatus.BATTLE, room.status_);
        room.NotifyEntityExited(b);
        Assert.Equal(RoomStatus.CAPTURING, room.status_);
        Assert.Equal(Team.SIDE_A, room.attacker_);
        room.NotifyEntityExited(a);
        Assert.Equal(RoomStatus.NO_CONFLICT, room.status_);

        play.Do("wait 1");
        Room home = Play.RoomAt(0, -69.7f);
        home.controller_ = Team.SIDE_B;
        Play.Team(Team.SIDE_B).maxBots = 2;
        home.NotifyEntityEntered(a);
        // A room owned by the enemy first drops to neutral after about 10.5 seconds, still being
        // captured. It passes to side A after another 10.5 seconds.
        play.Do("wait 10.5");
        Assert.Equal(Team.NO_TEAM, home.controller_);
        Assert.Equal(RoomStatus.CAPTURING, home.status_);
        play.Do("wait 10.5");
        Assert.Equal(Team.SIDE_A, home.controller_);
    }

    [Fact]
    public void ACommandOfTheWrongKindIsRefusedWithAnError()
    {
        var play = Play.Match();
        // Sending BeginTurn through CommandInt must be refused with a logged error naming the
        // command type.
        Assert.Contains("The command type BeginTurn is not listed in \"CommandInt\"",
            CaptureLog(play, () => Play.Find<CommandList>().CommandInt((int)CommandType.BeginTurn, 0, 0)));
    }
}
