// Test helper: one run of the program, driven by the runner's own commands, its output kept.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play
{
    public readonly StringWriter Out = new StringWriter();
    public readonly Driver Driver;

    public Play(string scene = null)
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Driver = new Driver(Out);
        Driver.Start(scene);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = Out.ToString().Length;
        foreach (string command in commands) Driver.Execute(command);
        return Out.ToString().Substring(start);
    }

    /// <summary>Sets up a single-player match from the main menu, as a player would.</summary>
    public static Play Match(string map = "Chokepoint", string difficulty = "Easy", string team = "Team A", string role = "General")
    {
        var play = new Play();
        play.Do("press SkipScreen", "click Start Game", "click Single Player", "click " + map, "click " + difficulty,
                "click Join " + team, "click " + role, "click Start Game");
        return play;
    }

    public static BotTeamController Team(Team team) =>
        FindAll<BotTeamController>().Single(t => t.team_ == team);

    public static Room RoomAt(float x, float z) => Find<RoomSystem>().FindRoom(new Vector3(x, 0, z));

    /// <summary>The line number of a room's slider on the General's overlay, drawn from the last room id down to 0.</summary>
    public static string SliderOf(int roomId)
    {
        var sliders = GUI.LastScreen.Where(l => l.Contains(" Slider ")).ToList();
        return sliders[sliders.Count - 1 - roomId].Trim().Split(' ')[0];
    }

    public static T[] FindAll<T>() where T : Object => (T[])Object.FindObjectsOfType(typeof(T));

    public static T Find<T>() where T : Object => (T)Object.FindObjectOfType(typeof(T));
    public static string Screen => string.Join("\n", GUI.LastScreen);
    public static string Scene => Application.loadedLevelName;
}
