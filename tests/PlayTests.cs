// Capture, the computer General, the two roles, missions, pause, cinematic mode, small parts.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Hallways and similar pieces are siblings of the room under its parent, not children of the
    /// room. A name that is missing makes the gameObject access throw.
    /// </summary>
    static GameObject Child(Room room, string name) => room.transform.parent.Find(name).gameObject;

    [Fact]
    public void BotsCaptureANeutralRoomWhichChangesOwnerLightAndWaveSize()
    {
        var play = Play.Match();
        Room target = Play.RoomAt(0, -69.7f);
        RoomData marker = Play.FindAll<RoomData>().Single(d => d.room_ == target);
        play.Do("wait 1");
        // Setting the target room's slider to 100 sends all of side A's bots there.
        play.Do("set " + Play.SliderOf(target.GetRoomID()) + " 100");
        bool sawMarker = false;
        // The loop polls once per second for up to 40 seconds and stops as soon as the room has an
        // owner. It records whether the capture marker was ever visible while the room was being
        // captured.
        for (int i = 0; i < 40 && target.controller_ == Team.NO_TEAM; i++)
        {
            play.Do("wait 1");
            sawMarker |= target.status_ == RoomStatus.CAPTURING && marker.renderer.enabled;
        }
        Assert.True(sawMarker);
        Assert.Equal(Team.SIDE_A, target.controller_);
        // The capture must recolour the room light to red and the hallway to side A's material. It
        // must also raise side A's wave size to 3 and play the capture sound.
        Assert.Equal(new Color(1, 0, 0), target.transform.Find("RoomLight").light.color);
        Assert.Equal("TeamAMaterial", Child(target, "HallwayD").renderer.material.name);
        Assert.Equal(3, Play.Team(Team.SIDE_A).botsPerWave_);
        Assert.Equal("roomCapturedSound", Play.Find<RoomSystem>().GetComponent<AudioSource>().lastPlayed);
        play.Do("wait 1");
        // One second after the capture, the marker is hidden again.
        Assert.False(marker.renderer.enabled);
    }

    [Fact]
    public void ComputerGeneralSetsSharesAtItsPeriodAndResendsBots()
    {
        var play = Play.Match(difficulty: "Hard");
        BotTeamController enemy = Play.Team(Team.SIDE_B);
        // At 7.5 seconds the Hard General has not yet set any targets. One second later it has
        // spent all its spawn share and has started assigning targets.
        play.Do("wait 7.5");
        Assert.Equal(100, enemy.GetRemainingTargetSupply());
        play.Do("wait 1");
        Assert.Equal(0, enemy.GetRemainingSpawnSupply());
        Assert.True(enemy.GetRemainingTargetSupply() < 100);
        play.Do("wait 2");
        // The General must send side B's bots toward the room at z -139.3.
        Assert.Contains(Play.FindAll<SimpleBot>(), b => b.GetComponent<Entity>().team_ == Team.SIDE_B && b.roomTarget_ == Play.RoomAt(0, -139.3f));
    }

    [Fact]
    public void GeneralSeesStatsSetsTargetsTogglesSpawnsAndMovesTheCamera()
    {
        var play = Play.Match();
        play.Do("wait 1");
        // The stats panel shows side A's bot count a second into the match.
        Assert.Contains("Total Bots: 2", Play.Screen);
        Room center = Play.RoomAt(0, 0), near = Play.RoomAt(0, -69.7f);
        play.Do("set " + Play.SliderOf(center.GetRoomID()) + " 75");
        StrategyGameData data = Play.Find<StrategyGameData>();
        Assert.Equal(75f, data.GetTargetPercent(center.GetRoomID()));
        // Putting 75 on the center leaves the remaining 25 on the other room, so the two target
        // shares add up to 100.
        Assert.Equal(25f, data.GetTargetPercent(Play.RoomAt(0, -139.3f).GetRoomID()));
        play.Do("wait 1.5");
        // The General's share reaches the team controller only after a delay. So the team's target
        // supply for the center is checked after 1.5 seconds.
        Assert.Equal(75, Play.Team(Team.SIDE_A).MaximumTargetSupplyForRoom(center.GetRoomID()));

        // Room labels are numbered from one, so the room ID is shifted by one to build the name.
        play.Do("pick Room " + (near.GetRoomID() + 1));
        Assert.Equal("Selected", near.GetComponent<SelectOnClick_SelectorParent>().selector.tag);
        play.Do("wait 1");
        // The first pick turns spawning in the room on at 50 percent, and a second pick turns it
        // off again.
        Assert.Equal(50, data.GetSpawnPercent(near.GetRoomID()));
        play.Do("pick Room " + (near.GetRoomID() + 1), "wait 1");
        Assert.Equal(0, data.GetSpawnPercent(near.GetRoomID()));

        float height = data.transform.position.y;
        // Zooming in must lower the camera, and horizontal input must move it toward positive x.
        // Each axis is reset to 0 after half a second.
        play.Do("axis Zoom 1", "wait 0.5", "axis Zoom 0", "axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
        Assert.True(data.transform.position.y < height);
        Assert.True(data.transform.position.x > 0);
    }

    [Fact]
    public void CenturionFiresKillsLevelsUpDiesAndRespawns()
    {
        var play = Play.Match(role: "Centurion");
        FPSPlayerStatus player = Play.Find<GameData>().fpsPlayerA;
        Vector3 room = Play.RoomAt(-60.3f, -104.5f).GetPosition();
        player.transform.position = room + new Vector3(0, 3, -10);
        // The ] key awards experience, which leaves the player at level 2 with 501 experience.
        play.Do("key ]");
        Assert.Equal(2, player.level);
        Assert.Equal(501, player.experience);
        Play.Team(Team.SIDE_B).SpawnBotAtPosition(room);
        play.Do("wait 0.1");
        // The bot is found as the side B bot within 16 units of the room where it was spawned.
        SimpleBot bot = Play.FindAll<SimpleBot>().Single(b => b.GetComponent<Entity>().team_ == Team.SIDE_B && Vector3.Distance(b.transform.position, room) < 16);
        for (int shot = 0; shot < 3; shot++)
        {
            // Before each shot the bot is moved back in front of the player, 10 ahead and 3.5 up.
            // Every shot must drain the charge below 10, and the half-second wait lets it refill.
            bot.transform.position = player.transform.position + new Vector3(0, 3.5f, 10);
            play.Do("press Fire1");
            Assert.True(player.charge < 10);
            play.Do("wait 0.5");
        }
        // Three shots must destroy the bot. The kill adds 100 experience and starts a streak of 1.
        Assert.False(bot);
        Assert.Equal(601, player.experience);
        Assert.Equal(1, player.GetComponent<PlayerFPSObjectives>().stats.streak);

        player.DamagePlayer(1000);
        play.Do("wait 0.5");
        Assert.Contains("Respawning in", Play.Screen);
        play.Do("wait 1.5");
        Assert.Equal(player.maxHealth, player.health);
        // After about two seconds the player respawns at full health at z -139.3, the nearest
        // friendly room.
        Assert.Equal(-139.3f, player.transform.position.z, 1);

        player.DamagePlayer((int)player.maxHealth - 10);
        play.Do("wait 0.1");
        // Near-death health starts a looping sound on the player.
        Assert.True(player.GetComponent<AudioSource>().isPlaying && player.GetComponent<AudioSource>().loop);

        // Once side A's home room is lost, a death cannot respawn the player. Max health drops to
        // zero, the Entity is turned off, and the body stays put even after side A gains another
        // room.
        Play.RoomAt(0, -139.3f).controller_ = Team.SIDE_B;
        player.DamagePlayer(1000);
        play.Do("wait 2");
        Assert.Equal(0f, player.maxHealth);
        Assert.False(player.GetComponent<Entity>().enabled);
        Vector3 outAt = player.transform.position;
        Play.RoomAt(0, -69.7f).controller_ = Team.SIDE_A;
        play.Do("axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.Equal(outAt, player.transform.position);
    }

    [Fact]
    public void CenturionHudShowsChargeHealthLevelMissionAndMinimap()
    {
        var play = Play.Match(role: "Centurion");
        Assert.Contains("[crosshair]", Play.Screen);
        Assert.Contains("Charge: 100%", Play.Screen);
        Play.Find<GameData>().fpsPlayerA.DamagePlayer(10);
        play.Do("wait 0.1");
        // Health is read from the last drawn frame: it must show 9 and be drawn in red.
        Assert.Contains("Health: 9", GUI.LastScreen.Single(l => l.Contains("Health")));
        Assert.Contains("color RGBA(1.000, 0.000, 0.000", GUI.LastScreen.Single(l => l.Contains("Health")));
        play.Do("hold CheckLevel", "wait 0.1");
        Assert.Contains("Top Streak: 0", Play.Screen);
        play.Do("release CheckLevel");
        // Missions come only after some time, so the test waits up to 120 seconds. By then the
        // CheckLevel panel, released earlier, must be gone.
        for (int i = 0; i < 120 && !Play.Screen.Contains("Mission:"); i++) play.Do("wait 1");
        Assert.Contains("Mission:", Play.Screen);
        Assert.DoesNotContain("Top Streak", Play.Screen);
        // Each press of MinimapExpand steps the map width through 768, 0 and 384.
        Assert.Contains("width:768", play.Do("press MinimapExpand"));
        Assert.Contains("width:0", play.Do("press MinimapExpand"));
        Assert.Contains("width:384", play.Do("press MinimapExpand"));
    }

    [Fact]
    public void MissionsComeOneAtATimeCanBeSkippedAndEndWithExperience()
    {
        var play = Play.Match(role: "Centurion");
        FPSPlayerStatus player = Play.Find<GameData>().fpsPlayerA;
        play.Do("wait 3");
        // Three seconds into the match no mission has been given yet.
        Assert.False(player.GetComponent<PlayerFPSObjectives>().ActiveMission());
        var objectives = player.GetComponent<PlayerFPSObjectives>();
        for (int i = 0; i < 120 && !objectives.ActiveMission(); i++) play.Do("wait 1");
        Assert.Contains("Mission: Capture Room", Play.Screen);
        // Asking for a new mission while one is active is refused with a log line.
        Assert.Contains("Assigning new mission when current mission active.", play.Do("press NextMission"));
        // NextMission is pressed repeatedly until a mission is active. The mission shown after
        // that must still be Capture Room.
        for (int i = 0; i < 60 && !objectives.ActiveMission(); i++) play.Do("press NextMission");
        Assert.Contains("Mission: Capture Room", Play.Screen);

        Vector3 marker = GameObject.FindGameObjectWithTag("PlayerObjectiveMarker").transform.position;
        // Giving side A the room under the objective marker completes the mission. After the
        // completion delay the player reaches level 2 with 500 experience.
        Play.RoomAt(marker.x, marker.z).controller_ = Team.SIDE_A;
        play.Do("wait 0.1");
        Assert.Contains("COMPLETE!", Play.Screen);
        play.Do("wait 3.5");
        Assert.Equal(2, player.level);
        Assert.Equal(500, player.experience);

        // An inactive copy of side B's bot is entered into side A's home room to threaten it.
        // NextMission is then pressed until a Defend Room mission comes up.
        Entity enemy = (Entity)Object.Instantiate(Play.Team(Team.SIDE_B).botPrefab_);
        enemy.gameObject.SetActive(false);
        enemy.team_ = Team.SIDE_B;
        Play.RoomAt(0, -139.3f).NotifyEntityEntered(enemy);
        for (int i = 0; i < 60 && !Play.Screen.Contains("Mission: Defend Room"); i++) play.Do("press NextMission");
        Assert.Contains("Mission: Defend Room", Play.Screen);
    }

    [Fact]
    public void ComputerCenturionWandersItsRoomsAndStopsWhenKilled()
    {
        var play = Play.Match(role: "Centurion");
        FPSPlayerStatus enemy = Play.Find<GameData>().fpsPlayerB;
        Vector3 start = enemy.transform.position;
        play.Do("wait 2");
        // Within two seconds the computer-driven enemy Centurion must have moved away from its
        // start.
        Assert.NotEqual(start, enemy.transform.position);
        enemy.DamagePlayer(1000);
        play.Do("wait 0.1");
        // The position is taken just after death, and one second later it must be unchanged.
        Vector3 dead = enemy.transform.position;
        play.Do("wait 1");
        Assert.Equal(dead, enemy.transform.position);
    }

    [Fact]
    public void ControllerSwapTradesRolesWithACameraBlend()
    {
        var play = Play.Match();
        ControllerSwap swap = Play.Find<ControllerSwap>();
        SimpleAI_RTSPlayer friendlyAI = Play.Team(Team.SIDE_A).GetComponent<SimpleAI_RTSPlayer>();
        // The match starts in the strategy role with side A's computer General off. Each swap
        // flips both the role and the General.
        Assert.True(swap.strategyActive);
        Assert.False(friendlyAI.enabled);
        play.Do("press ControllerSwap");
        Assert.False(swap.strategyActive);
        Assert.True(friendlyAI.enabled);
        Transform camera = swap.FpsController.transform.Find("FPS Camera");
        // The FPS camera starts high, above 50, and blends down to a height of 3 within three
        // seconds.
        Assert.True(camera.position.y > 50);
        play.Do("wait 3");
        Assert.Equal(3f, camera.position.y, 1);
        play.Do("press ControllerSwap");
        Assert.True(swap.StrategyController.activeSelf);
        Assert.False(friendlyAI.enabled);
    }

    [Fact]
    public void PauseStopsTimeAndItsPagesWorkAndADefeatEndsTheMatch()
    {
        var play = Play.Match(difficulty: "Hard", role: "Centurion");
        play.Do("wait 1", "press Pause");
        // Pausing sets the time scale to zero, so the enemy Centurion's position does not change
        // during a second of waiting.
        Assert.Equal(0f, Time.timeScale);
        Vector3 enemy = Play.Find<GameData>().fpsPlayerB.transform.position;
        play.Do("wait 1");
        Assert.Equal(enemy, Play.Find<GameData>().fpsPlayerB.transform.position);
        play.Do("click How to Play", "click Back", "click Credits", "click Back", "click Options", "set Slider 20");
        // The slider on the pause options page sets the X sensitivity of every MouseLook.
        Assert.All(Play.FindAll<MouseLook>(), m => Assert.Equal(20f, m.sensitivityX));
        play.Do("click Back", "click Main Menu");
        Assert.Contains("Are you sure you want to return to the main menu?", Play.Screen);
        play.Do("click No", "click Resume Game");
        Assert.Equal(1f, Time.timeScale);

        // On Hard, swapping to the strategy role and waiting 450 seconds lets the enemy win. View
        // Map closes the end screen without pausing the game.
        play.Do("press ControllerSwap", "wait 450");
        Assert.Contains("Defeat...", Play.Screen);
        play.Do("click View Map");
        Assert.False(Play.Find<PauseMenu>().isPaused);
        play.Do("press Pause", "click Quit Game", "click Yes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void CinematicModeHidesAndShowsTheOverlay()
    {
        var play = Play.Match(role: "Centurion");
        // K toggles cinematic mode: the first press hides the charge readout and the second brings
        // it back. After a swap to the other role, K leaves nothing drawn.
        Assert.DoesNotContain("Charge", play.Do("key K"));
        Assert.Contains("Charge", play.Do("key K"));
        play.Do("press ControllerSwap", "key K");
        Assert.Empty(GUI.LastScreen);
    }

    [Fact]
    public void ProgressBarLockRotationAndWithin()
    {
        var play = Play.Match(role: "Centurion");
        ProgressBar bar = Play.Find<ProgressBar>();
        // At half progress, the bar's pieces must settle at the expected positions and scale after
        // a short wait.
        bar.progressValue = 0.5f;
        play.Do("wait 0.1");
        Assert.Equal(-7f, bar.transform.Find("Left").localPosition.x, 3);
        Assert.Equal(0.705f, bar.transform.Find("Bar").localScale.x, 3);
        Assert.Equal(-3.5f, bar.transform.Find("Bar").localPosition.x, 3);

        // Turning the mouse must not tilt the minimap: its forward axis keeps pointing straight
        // down.
        play.Do("axis Mouse X 3", "wait 0.5", "axis Mouse X 0");
        Transform minimap = Play.Find<LockRotation>().transform;
        Vector3 down = minimap.rotation * Vector3.forward;
        Assert.Equal(-1f, down.y, 3);

        // Within is exclusive at both ends, so 0 and 10 fall outside the range 0 to 10.
        Assert.True(BoulderUtility.Within(5, 0, 10));
        Assert.False(BoulderUtility.Within(0, 0, 10));
        Assert.False(BoulderUtility.Within(10, 0, 10));
    }
}
