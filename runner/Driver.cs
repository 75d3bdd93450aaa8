// The runner's commands: show, click, set, type, press, hold, release, key, axis, pick, list, wait, speed, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Turns text commands into engine input and frames and prints the resulting screen. Start must run
/// first, because it resets the engine and builds the scenes that every other method relies on.
/// </summary>
public class Driver
{
    readonly TextWriter output;
    public int Speed = 1;

    public Driver(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>Registers the scenes and prefabs and loads the first scene (or the one named).</summary>
    public void Start(string scene = null)
    {
        Engine.Reset();
        Engine.Log = line => output.WriteLine(line);
        // This has to follow Reset, which empties the scene list and the resource registry that
        // Register fills.
        Scenes.Register();
        if (scene != null && !Engine.SceneNames.Contains(scene)) output.WriteLine("No scene named " + scene + "; starting at the first.");
        // An unknown or null name falls back to index 0, the first scene Register adds. The
        // (object) cast gives both branches one type, since LoadNow takes either a name or an
        // index.
        Engine.LoadNow(scene != null && Engine.SceneNames.Contains(scene) ? scene : (object)0);
        // Runs one frame at once, so the new scene's Start calls and a GUI pass have run before
        // the first command.
        Engine.Frame();
    }

    /// <summary>Runs Speed frames; false once the game has quit.</summary>
    public bool Tick()
    {
        for (int i = 0; i < Speed && !Engine.QuitRequested; i++) Engine.Frame();
        return !Engine.QuitRequested;
    }

    public void RunFrames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Frame();
    }

    /// <summary>Carries out one command; false when the program should end.</summary>
    public bool Execute(string line)
    {
        // Only the first space splits: "set 3 hello world" gives command set and argument "3 hello
        // world". The command is lower-cased while the argument keeps its case, and a blank line
        // does nothing.
        string[] parts = line.Trim().Split(' ', 2);
        string command = parts[0].ToLowerInvariant();
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        int n;
        switch (command)
        {
            case "": break;
            case "quit": return false;
            case "show": PrintScreen(); break;
            case "click":
                if (Resolve(arg, out n)) { GUI.Act(n); Settle(); }
                break;
            case "set":
                string[] setArgs = arg.Split(' ', 2);
                if (setArgs.Length < 2) output.WriteLine("Usage: set N VALUE");
                else if (Resolve(setArgs[0], out n)) { GUI.Act(n, setArgs[1]); Settle(); }
                break;
            case "type":
                if (GUI.LastTextFields.Count == 0) output.WriteLine("No text field on the screen.");
                else { GUI.Type(GUI.LastTextFields.Last(), arg, '\n'); Settle(); }
                break;
            // A pressed button is down in the first of the two frames and up in the second (see
            // Input.BeginFrame and EndFrame), and then the screen is printed. The key command
            // differs only in lower-casing the name.
            case "press": Input.Press(arg); RunFrames(2); PrintScreen(); break;
            case "key": Input.Press(arg.ToLowerInvariant()); RunFrames(2); PrintScreen(); break;
            // Hold and release run no frames and print nothing. The button stays held until
            // release, and the next frame that runs sees the down or up edge.
            case "hold": Input.Hold(arg); break;
            case "release": Input.Release(arg); break;
            case "axis":
                string[] axisArgs = arg.Split(' ');
                if (axisArgs.Length == 2 && float.TryParse(axisArgs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) Input.SetAxis(axisArgs[0], value);
                else output.WriteLine("Usage: axis NAME VALUE");
                break;
            case "pick": Pick(arg); break;
            case "list": List(arg); break;
            case "wait":
                // "wait 1.5" runs 45 frames at thirty per second. The cast truncates, so "wait
                // 0.02" runs no frames and only prints the screen.
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { RunFrames((int)(seconds * 30)); PrintScreen(); }
                else output.WriteLine("Usage: wait SECONDS");
                break;
            case "speed":
                if (int.TryParse(arg, out n) && n > 0) Speed = n;
                else output.WriteLine("Usage: speed N");
                break;
            default: output.WriteLine("Unknown command: " + command); break;
        }
        return !Engine.QuitRequested;
    }

    // Runs until the named control has acted, then one more frame, and shows the screen.
    void Settle()
    {
        // Gives the acted-on control up to five frames while GUI.ActionPending holds, then one
        // more so that what the action set off can reach the screen, at most six frames in all.
        for (int i = 0; i < 5 && GUI.ActionPending; i++) RunFrames(1);
        RunFrames(1);
        PrintScreen();
    }

    public void PrintScreen()
    {
        if (Engine.QuitRequested) { output.WriteLine("(the game has quit)"); return; }
        output.WriteLine("== " + Application.loadedLevelName + " ==");
        foreach (string line in GUI.LastScreen) output.WriteLine(line);
    }

    // A control by its number, or by its text, tooltip or image name on the last screen.
    bool Resolve(string text, out int number)
    {
        var lines = GUI.LastScreen;
        if (int.TryParse(text, out number) && number >= 1 && number <= lines.Count) return true;
        // An exact, case-insensitive match on a quoted string or bracketed name wins. Only when no
        // line has one does a plain substring search over whole lines run, and the first matching
        // line is taken.
        int index = Enumerable.Range(0, lines.Count).FirstOrDefault(i => Names(lines[i]).Any(s => s.Equals(text, StringComparison.OrdinalIgnoreCase)), -1);
        if (index < 0) index = Enumerable.Range(0, lines.Count).FirstOrDefault(i => lines[i].Contains(text, StringComparison.OrdinalIgnoreCase), -1);
        number = index + 1;
        if (index >= 0 && !string.IsNullOrEmpty(text)) return true;
        output.WriteLine("No control '" + text + "' on the screen.");
        return false;
    }

    static string[] Names(string line)
    {
        // Splitting on quotes puts the quoted text at the odd positions, so the line Button
        // "Start" "Go" yields Start and Go. Only the first bracket pair adds a name.
        string[] quoted = line.Split('"');
        var names = quoted.Where((s, i) => i % 2 == 1).ToList();
        int open = line.IndexOf('['), close = line.IndexOf(']');
        if (open >= 0 && close > open) names.Add(line.Substring(open + 1, close - open - 1));
        return names.ToArray();
    }

    // Mouse down on the N-th active object of that name (or on the collider inside it).
    void Pick(string arg)
    {
        string[] parts = arg.Split(' ');
        // The last word counts as an index only when it parses as an integer and there is more
        // than one word. "Bot 2" gives name Bot and index 2, "Main Camera" gives index 1 and the
        // whole text, and "3" alone is a name.
        int index = parts.Length > 1 && int.TryParse(parts[^1], out int k) ? k : 1;
        string name = parts.Length > 1 && int.TryParse(parts[^1], out _) ? string.Join(' ', parts[..^1]) : arg;
        var found = ((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            .Where(g => g.name.Equals(name, StringComparison.OrdinalIgnoreCase)).ToArray();
        if (index < 1 || index > found.Length) { output.WriteLine("No object '" + arg + "' to pick."); return; }
        GameObject target = found[index - 1];
        Collider collider = target.GetComponentInChildren<Collider>();
        (collider ? collider.gameObject : target).SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        Settle();
    }

    // The stand-in for looking at the 3D view: active objects with position, material or light colour.
    void List(string filter)
    {
        foreach (GameObject g in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            if (filter != "" && !g.name.Contains(filter, StringComparison.OrdinalIgnoreCase)) continue;
            string text = g.name + " at " + g.transform.position;
            if (g.tag != "Untagged") text += " tag " + g.tag;
            Renderer r = g.GetComponent<Renderer>();
            if (r) text += (r.enabled ? " shown" : " hidden") + (r.material ? " material " + r.material.name : "");
            Light l = g.GetComponent<Light>();
            if (l) text += " light " + l.color;
            output.WriteLine(text);
        }
    }
}
