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

    public static T Find<T>() where T : Object => (T)Object.FindObjectOfType(typeof(T));
    public static string Screen => string.Join("\n", GUI.LastScreen);
    public static string Scene => Application.loadedLevelName;
}
