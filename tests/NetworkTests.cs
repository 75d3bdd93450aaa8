// The multi-player lobby and the networked match, with a second copy of the program.
using System.Linq;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    /// <summary>
    /// This port is shared by every test in the class. Host stores the port it picks here, and Join
    /// reads it, so Host must run before Join.
    /// </summary>
    static int port;

    /// <summary>
    /// Hosting goes through the lobby UI with Hard picked and the chosen port typed in. The method
    /// returns only once the engine reports this process as the server.
    /// </summary>
    static Play Host()
    {
        var host = new Play();
        port = OtherPeer.FreePort();
        host.Do("press SkipScreen", "click Start Game", "click Multi Player", "click Host", "click Hard", "set 28 " + port, "click Start Server");
        Assert.Equal(NetworkPeerType.Server, Network.peerType);
        return host;
    }

    /// <summary>
    /// The joining copy connects to the loopback address on the port that Host stored.
    /// </summary>
    static OtherPeer Join(Play host)
    {
        var peer = new OtherPeer(host);
        peer.Do("press SkipScreen", "click Start Game", "click Multi Player", "click Join", "set 22 127.0.0.1", "set 24 " + port, "click Connect");
        return peer;
    }

    [Fact]
    public void LobbyConnectsPlayersSharesSettingsChatAndTeams()
    {
        Play host = Host();
        GameData data = Play.Find<GameData>();
        Assert.Contains("AI Difficulty: Easy", Play.Screen);
        using OtherPeer first = Join(host);
        // The count covers joined peers only, so it is 1 after the first join and 2 after the
        // second.
        first.Until(() => data.players.Count == 1, "the first player");
        using OtherPeer second = Join(host);
        second.Until(() => data.players.Count == 2, "the second player");
        // Roles are handed out by join order: the first joiner gets strategy on side B, and the
        // second gets FPS on side A.
        Assert.Equal((GameData.PLAYER_ROLE.ROLE_STRATEGY, Team.SIDE_B), (data.players[0].role, data.players[0].team));
        Assert.Equal((GameData.PLAYER_ROLE.ROLE_FPS, Team.SIDE_A), (data.players[1].role, data.players[1].team));

        // Map and difficulty are changed on the host, and the test waits until the first peer's
        // lobby shows both new values.
        host.Do("click Cross-over", "click Hard");
        first.UntilShown("Map: Cross-over Arena | AI Difficulty: Hard");
        first.Do("click Red Team");
        first.Until(() => data.players[0].team == Team.SIDE_A, "the team the player chose");
        first.Do("type hello there");
        first.Until(() => Play.Screen.Contains("Label \"hello there\""), "the chat line");

        // The current output length is recorded so that UntilPrinted looks only at text printed
        // after this point, not at earlier runs.
        int mark = first.Output.Length;
        // With NAT on, the address field still holds an IP, and connecting must fail with a GUID
        // error instead.
        first.Do("click Disconnect", "click Use NAT", "click Connect");
        first.UntilPrinted("Invalid GUID given", mark);
        first.Until(() => data.players.Count == 1, "the player to leave");
        // The slot that the leaving player held is shown to the remaining peer as an AI slot.
        second.UntilShown("Box \"AI 2\"");
        // The GUID is typed into the same address field, and connecting with NAT on must then
        // bring the player back into the lobby.
        first.Do("set 22 " + Network.player.guid, "click Connect");
        first.Until(() => data.players.Count == 2, "the player to come back by GUID");

        using OtherPeer third = Join(host);
        third.Until(() => data.players.Count == 3, "the third player");
        using OtherPeer fourth = Join(host);
        // With three peers already in the lobby, a fourth is turned away. The next assertion
        // checks that it is turned away by a disconnect, not by an error about its role.
        fourth.UntilShown("Disconnected from Server");
        Assert.DoesNotContain("Invalid role specified", fourth.Output);
    }

    [Fact]
    public void NetworkedMatchRunsTheServersCommandsOnEveryPeer()
    {
        Play host = Host();
        using OtherPeer peer = Join(host);
        peer.Until(() => Play.Find<GameData>().players.Count == 1, "the player");
        peer.Do("click FPS");
        host.Do("click Start Game!");
        // Start Game! moves every peer into the match scene. There the host waits for all peers to
        // be ready before Start Game really starts the match.
        peer.Until(() => Play.Screen.Contains("Start Game"), "every peer to be ready");
        Assert.Equal("MorganTestScene", Play.Scene);
        host.Do("click Start Game");
        peer.UntilPrinted("Spawning Bot Wave");
        GameData data = Play.Find<GameData>();
        Assert.True(Play.Find<MasterCommandList>());
        // Only side B's Centurion is driven by the peer, so only side A's Centurion keeps its
        // computer control on.
        Assert.True(data.fpsPlayerA.GetComponent<SimpleAI_FPS>().enabled);
        Assert.False(data.fpsPlayerB.GetComponent<SimpleAI_FPS>().enabled);

        Vector3 start = data.fpsPlayerB.transform.position;
        peer.Do("axis Vertical -1");
        // The peer's input moves side B's Centurion in the host's scene by more than five units
        // along negative z. This shows that commands from the peer run on the host.
        peer.Until(() => data.fpsPlayerB.transform.position.z < start.z - 5, "the other Centurion to move here");

        // Leaving through the pause menu must close the peer's connection, which leaves the host
        // with no connections.
        peer.Do("press Pause", "click Main Menu", "click Yes");
        peer.Until(() => Network.connections.Length == 0, "the player to leave");
    }

    [Fact]
    public void RoomStatesFromTheServerReachAClient()
    {
        // The roles are swapped here: the in-process Play is the client, and the second copy
        // hosts.
        var client = new Play();
        using var host = new OtherPeer(client);
        port = OtherPeer.FreePort();
        host.Do("press SkipScreen", "click Start Game", "click Multi Player", "click Host", "set 28 " + port, "click Start Server");
        host.UntilPrinted("Server Initialized");
        client.Do("press SkipScreen", "click Start Game", "click Multi Player", "click Join", "set 22 127.0.0.1", "set 24 " + port, "click Connect");
        host.Until(() => Play.Screen.Contains("Connected to Server"), "the connection");
        host.Do("click Start Game!");
        // The client's screen shows the waiting message, which confirms that it reached the match
        // scene before the host starts the match.
        host.Until(() => Play.Scene == "MorganTestScene" && Play.Screen.Contains("Waiting for host to start..."), "the match");
        host.Do("show", "click Start Game");
        host.Until(() => Play.Find<ClientCommandList>(), "the start");

        Room room = Play.RoomAt(0, 0);
        // The client changes the room on its own side. The test then waits until the server's room
        // state overwrites that change back to neutral.
        room.controller_ = Team.SIDE_B;
        host.Until(() => room.controller_ == Team.NO_TEAM, "the server's room state");
    }
}
