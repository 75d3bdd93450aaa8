// The map editor, through the runner's editor scene.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
    [Fact]
    public void EditorPlacesSelectsEditsSavesAndLoadsRooms()
    {
        // The editor scene opens with exactly one Room, the count the reset at the end must return
        // to.
        var play = new Play("MapEditor");
        Assert.Single(Play.FindAll<Room>());
        play.Do("pick Room", "click NO_TEAM", "click SIDE_A");
        Assert.Contains("Button \"SIDE_B\"", Play.Screen);
        play.Do("click Add");
        Room added = Play.FindAll<Room>().Last();
        // xUnit rounds both values to two decimals here, so this only pins -69.66; the saved file
        // below must hold the full -69.662.
        Assert.Equal(-69.662f, added.transform.position.z, 2);
        Assert.Contains("Button \"Close\"", Play.Screen);

        play.Do("pick Room 2", "click Close");
        Assert.Contains("Button \"Open\"", Play.Screen);
        // Closing Room 2 hides its HallwayD sibling and shows WallD in its place, and the button
        // then reads Open.
        Assert.False(added.transform.parent.Find("HallwayD").gameObject.activeSelf);
        Assert.True(added.transform.parent.Find("WallD").gameObject.activeSelf);

        play.Do("click Edit", "click Place Room");
        Assert.Contains("Current Tool: Place", Play.Screen);
        play.Do("click Map Settings", "set TextField Trial");
        Assert.Contains("Box \"2\"", Play.Screen);
        play.Do("click File", "click Save");
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Trial.xml"));
        Assert.Contains("<controller>SIDE_B</controller>", saved);
        Assert.Contains("<z>-69.662</z>", saved);
        Assert.Contains("<boolean>true</boolean>", saved);

        // Loading DefaultMap replaces the two-room trial map, so Map Settings then shows 9 rooms.
        play.Do("set TextField DefaultMap", "click Load", "click Map Settings");
        Assert.Contains("Box \"9\"", Play.Screen);
        // A missing file shows up as FileNotFoundException in the log that Do returns, and the
        // File menu stays open with its Save button.
        Assert.Contains("FileNotFoundException", play.Do("click File", "set TextField Nothing", "click Load"));
        Assert.Contains("Button \"Save\"", Play.Screen);

        play.Do("click Edit", "click Reset Room", "click Map Settings");
        Assert.Contains("Box \"1\"", Play.Screen);
        Assert.Single(Play.FindAll<Room>());
    }
}
