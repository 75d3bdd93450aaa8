// The logo screen, the main menu, the options and the single-player set-up.
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LogoScreenMovesOnAfterTwoSecondsOrOnSkip()
    {
        var play = new Play();
        Assert.Equal("LogoScreen", Play.Scene);
        play.Do("wait 1.8");
        Assert.Equal("LogoScreen", Play.Scene);
        play.Do("wait 0.4");
        Assert.Equal("MainMenu", Play.Scene);

        new Play().Do("press Fire1");
        Assert.Equal("MainMenu", Play.Scene);
    }

    [Fact]
    public void MainMenuPagesOpenAndBackReturns()
    {
        var play = new Play();
        // SkipScreen comes first because every menu page is reached from the main menu, not from
        // the logo screen.
        play.Do("press SkipScreen", "click How to Play", "click Centurion");
        Assert.Contains("respawn in the nearest friendly room", Play.Screen);
        play.Do("click Back", "click Credits");
        Assert.Contains("Programmers", Play.Screen);
        // Answering No to the exit prompt must leave the main menu in place, which is checked by
        // its Start Game button still being drawn.
        play.Do("click Back", "click Exit", "click No");
        Assert.Contains("\"Start Game\"", Play.Screen);
        play.Do("click Exit", "click Yes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void OptionsChangeSensitivityResolutionAndSound()
    {
        var play = new Play();
        play.Do("press SkipScreen", "click Options", "click Mouse Sensitivity");
        Assert.Contains("Sensitivity Y: 15.0", Play.Screen);
        // The expected vector (30, 15) shows that this setting changes only the first component,
        // while the second keeps the 15 that the page showed before.
        play.Do("set 7 30");
        var data = Play.Find<PersistentData>();
        Assert.Equal(new Vector2(30, 15), data.mouseSensitivity);
        play.Do("click Graphics", "click 1920x1080");
        Assert.Equal(1920, UnityEngine.Screen.width);
        // A volume of 0.5 is shown as 50 on the page. Mute must both set the stored flag and drive
        // the listener volume to zero.
        play.Do("click Sound", "set 7 0.5");
        Assert.Contains("Volume: 50", Play.Screen);
        play.Do("click Mute");
        Assert.True(data.mute);
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void SinglePlayerSetUpStepsForwardAndBack()
    {
        var play = new Play();
        // Two of the choices are made and then undone with Back: the Chokepoint map and Team B.
        // The assertions below therefore check that only the choice made after each Back is kept.
        play.Do("press SkipScreen", "click Start Game", "click Single Player", "click Chokepoint",
                "click Back", "click Doomspace", "click Medium", "click Join Team B", "click Back", "click Join Team A");
        var data = Play.Find<GameData>();
        Assert.Equal("DefaultMap3", data.map);
        Assert.Equal(GameData.GAME_DIFFICULTY.MEDIUM, data.difficulty);
        Assert.Equal(Team.SIDE_A, data.playerTeam);
        // Centurion is picked and then backed out of, so the stored role must be the one for
        // General.
        play.Do("click Centurion", "click Back", "click General");
        Assert.Equal(GameData.PLAYER_ROLE.ROLE_STRATEGY, data.playerRole);
        play.Do("click Start Game");
        Assert.Equal("SandboxTestScene", Play.Scene);

        // A second fresh Play checks that Back leaves set-up for the main menu, and that Host
        // leads on to the network lobby scene.
        play = new Play();
        play.Do("press SkipScreen", "click Start Game", "click Back");
        Assert.Contains("\"How to Play\"", Play.Screen);
        play.Do("click Start Game", "click Multi Player", "click Host");
        Assert.Equal("NetworkLobby", Play.Scene);
    }
}
