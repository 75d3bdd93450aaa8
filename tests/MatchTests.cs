// The single-player match, through the runner's match scene.
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    [Fact]
    public void MatchSetUpBuildsTheChosenMapAndBothCenturions()
    {
        // Hard difficulty is expected to give every AI player a decisionTime_ of 1f, checked
        // below.
        var play = Play.Match(difficulty: "Hard");
        Assert.Equal("SandboxTestScene", Play.Scene);
        RoomSystem rooms = Play.Find<RoomSystem>();
        Assert.Equal(9, rooms.GetRoomCount());
        Assert.True(rooms.roomsConnected);
        Assert.Equal(9, Play.FindAll<RoomData>().Length);
        Assert.Equal(12, Play.FindAll<HallwayZone>().Length);
        // The room at (0, -139.3) starts held by SIDE_A while the centre room at (0, 0) is
        // neutral.
        Assert.Equal(Team.SIDE_A, Play.RoomAt(0, -139.3f).controller_);
        Assert.Equal(Team.NO_TEAM, Play.RoomAt(0, 0).controller_);
        GameData data = Play.Find<GameData>();
        Assert.False(data.fpsPlayerA.remote);
        Assert.True(data.fpsPlayerB.remote);
        Assert.All(Play.FindAll<SimpleAI_RTSPlayer>(), ai => Assert.Equal(1f, ai.decisionTime_));
        Assert.Equal(GameEvents.GameState.PLAYING, Play.Find<GameEvents>().currGameState);
    }

    [Fact]
    public void EveryTurnBothTeamsSpawnAWaveCappedAtMaxBots()
    {
        var play = Play.Match();
        BotTeamController a = Play.Team(Team.SIDE_A), b = Play.Team(Team.SIDE_B);
        string log = play.Do("wait 1");
        // Splitting on the marker yields one more piece than it has matches, so two waves, one per
        // team, give three pieces and 2.
        Assert.Equal(2, log.Split("Spawning Bot Wave").Length - 1);
        Assert.Equal(2, a.botSupply_);
        Assert.Equal(2, b.botSupply_);
        // Both supplies start at 2; capping A at 3 lets only one more A bot in, while B, still
        // uncapped, grows to 4 over the ten seconds.
        a.maxBots = 3;
        play.Do("wait 10");
        Assert.Equal(3, a.botSupply_);
        Assert.Equal(4, b.botSupply_);
    }

    [Fact]
    public void BotsWalkTheShortestPathThroughHallways()
    {
        var play = Play.Match();
        Room center = Play.RoomAt(0, 0);
        play.Do("wait 1");
        // The slider named by the centre room's ID is set to 100 so SIDE_A bots are sent there.
        play.Do("set " + Play.SliderOf(center.GetRoomID()) + " 100");
        Entity bot = Play.FindAll<Entity>().First(e => e.team_ == Team.SIDE_A && e.GetComponent<SimpleBot>());
        bool sawHallwayLight = false;
        // Up to 60 one-second steps; at each step the bot must be in a hallway (no room), the
        // centre, a SIDE_A room or the room at (0, -69.7) between them, which keeps it on the
        // shortest route.
        for (int i = 0; i < 60 && bot.room_ != center; i++)
        {
            play.Do("wait 1");
            // A red component of 0.5 is the hallway light colour seen while this bot is listed in
            // that hallway's SIDE_A entities.
            sawHallwayLight |= Play.FindAll<HallwayZone>().Any(h => h.light.color.r == 0.5f && h.entityListTeamA.Contains(bot));
            Assert.True(bot.room_ == null || bot.room_ == center || bot.room_.controller_ == Team.SIDE_A || bot.room_ == Play.RoomAt(0, -69.7f));
        }
        Assert.Equal(center, bot.room_);
        Assert.Contains(bot, center.entityListTeamA);
        Assert.True(sawHallwayLight);
    }

    [Fact]
    public void ASlowFieldHalvesTheSpeedOfBotsInItsHallway()
    {
        var play = Play.Match(role: "Centurion");
        play.Do("axis Vertical 1", "wait 2", "axis Vertical 0", "press SlowField");
        HallwayZone hallway = Assert.Single(Play.FindAll<HallwayZone>(), h => h.slowField);
        // The clone is made inactive so it does not move on its own; the hallway's slow field
        // halves its velocity from 5 to 2.5 on entry and restores 5 on exit.
        Entity bot = (Entity)Object.Instantiate(Play.Team(Team.SIDE_A).botPrefab_);
        bot.gameObject.SetActive(false);
        bot.team_ = Team.SIDE_A;
        hallway.NotifyEntityEntered(bot);
        Assert.Equal(2.5f, bot.GetComponent<SimpleBot>().velocity);
        hallway.NotifyEntityExited(bot);
        Assert.Equal(5f, bot.GetComponent<SimpleBot>().velocity);
    }

    [Fact]
    public void BotsShootTheClosestEnemyAndThreeHitsDestroyABot()
    {
        var play = Play.Match(role: "Centurion");
        BotTeamController a = Play.Team(Team.SIDE_A), b = Play.Team(Team.SIDE_B);
        play.Do("wait 1");
        a.SpawnBotAtPosition(new Vector3(0, 1, 0));
        play.Do("wait 1");
        b.SpawnBotAtPosition(new Vector3(5, 1, 0));
        // Waits at most 16 half-seconds, eight seconds, for the placed A bot to destroy a B bot
        // and drop B's supply from 3.
        for (int i = 0; i < 16 && b.botSupply_ == 3; i++) play.Do("wait 0.5");
        Assert.Equal(2, b.botSupply_);
        Assert.Equal(3, a.botSupply_);
        // Three A bots plus two surviving B bots give the five SimpleBots counted here.
        Assert.Equal(5, Play.FindAll<SimpleBot>().Length);
        Assert.Contains(Play.FindAll<GameObject>(), g => g.name == "BotExplosion(Clone)");

        FPSPlayerStatus player = Play.Find<GameData>().fpsPlayerA;
        // z 139.3 mirrors SIDE_A's room at -139.3; within a second a bot there must have hit the
        // player.
        player.transform.position = new Vector3(0, 3, 139.3f);
        play.Do("wait 1");
        Assert.True(player.playerHit);

        ParticleBeam beam = Play.FindAll<ParticleBeam>()[0];
        beam.transform.position = new Vector3(500, 1, 500);
        // A target 30 units along +x is not hit, so Fire returns false, yet the beam still turns
        // to face it, leaving forward.x at 1.
        Assert.False(beam.Fire(new Vector3(530, 1, 500), 40));
        Assert.Equal(1f, beam.transform.forward.x, 3);
    }
}
