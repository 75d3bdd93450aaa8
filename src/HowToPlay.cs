/*
 * Draws the How to Play panel inside whatever GUI area the caller has already begun; it is a plain
 * class, not a component. MainMenu creates one instance, gives it a skin and three textures in
 * Start, and calls DrawHowToPlayGUI from OnGUI while in its HOW_TO_PLAY state. A toolbar picks one
 * of four tabs, each drawn in a fixed-height scroll view that shares one scroll position. The
 * return value tells the caller whether to keep showing the panel.
 */
using UnityEngine;

public class HowToPlay
{
    //Title area
    public GUISkin HowToPlaySkin;
    public Texture2D spawnTex;
    public Texture2D captureTimerTex;
    public Texture2D sliderTex;

    /// <summary>
    /// The array order must match the indices 0 to 3 that DrawHowToPlayGUI tests when choosing
    /// which tab to draw.
    /// </summary>
    private string[] gameToolbarStrings = new string[] { "Controls", "Overview", "General", "Centurion" };
    private int gameToolbar = 0;
    /// <summary>
    /// One scroll position is shared by all tabs and reset whenever the tab changes.
    /// </summary>
    private Vector2 scrollPos = Vector2.zero;

    /// <summary>
    /// Height in pixels of every tab's scroll view; longer content scrolls inside it.
    /// </summary>
    private int scrollViewHeight = 180;
	
    /// <summary>
    /// Returns true to stay on this panel, and false only on the call where Back is clicked. The
    /// tab choice is kept in fields, so it persists between visits.
    /// </summary>
    public bool DrawHowToPlayGUI()
    {
        GUILayout.Box("How To Play");
        // The skin is switched after the title box, so the title uses the caller's skin and
        // everything below uses HowToPlaySkin.
        GUI.skin = HowToPlaySkin;
        int toolbar = GUILayout.Toolbar(gameToolbar, gameToolbarStrings);

        // A new tab starts at the top. For example, if Controls is scrolled down by 120 pixels and
        // the user picks Overview, the position becomes 0 instead of staying at 120.
        if (toolbar != gameToolbar)
        {
            scrollPos = Vector2.zero;
        }

        gameToolbar = toolbar;

        if (gameToolbar == 0)
        {
            DrawControls();
        }
        else if (gameToolbar == 1)
        {
            DrawOverviewInstructions();
        }
        else if (gameToolbar == 2)
        {
            DrawGeneralInstructions();
        }
        else if (gameToolbar == 3)
        {
            DrawCenturionInstructions();
        }

        if (GUILayout.Button("Back"))
        {
            return false;
        }

        return true;
    }

    void DrawControls()
    {
        scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Height(scrollViewHeight));
        // Wrapping is turned off so the space-padded key/action columns stay aligned. It is turned
        // back on afterwards because this setting lives on the shared skin's box style and would
        // otherwise affect later boxes.
        GUI.skin.box.wordWrap = false;
        GUILayout.Box("Escape:          Pause\nTab:             Switch General/\n                 Centurion mode\n\nCenturion (FPS Role):\nWASD:            Move\nMouse:           Aim\nLeft Click/Ctrl: Fire\nSpace:           Jump\nM:               Minimap\nC:               Stats\n\nGeneral (RTS Role):\nWASD/Arrow Keys: Move\nDrag+Left Mouse: Move\nScroll Wheel:    Zoom\nLeft Click:      Toggle spawn point\nDrag Slider:     Set bot percent\nP:               Go to Centurion\n\nK:               Cinematic Mode");
        GUI.skin.box.wordWrap = true;
        GUILayout.EndScrollView();
    }

    void DrawOverviewInstructions()
    {
        scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Height(scrollViewHeight));
        GUILayout.Box("You win when your team has captured all of the enemy rooms and killed all enemy bots.\n" +
            "Your team spawns more friendly bots the more rooms you own.\n" +
            "Bots will automatically fight nearby enemy bots and capture rooms they are in.\n" + 
            "A room can only be captured when there are no enemy bots in it.\n\n"+
            "General player directs bot armies.\nCenturion player can capture rooms and shoot enemy bots.\n" +
            "You can freely switch between these two roles (in single-player) as the situation demands.");
        GUILayout.EndScrollView();
    }

    void DrawGeneralInstructions()
    {
        scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Height(scrollViewHeight));
        GUILayout.BeginHorizontal();
        // Each row pairs a 100x100 image with the box that explains it.
        GUILayout.Label(spawnTex, GUILayout.Height(100), GUILayout.Width(100));
        GUILayout.Box("Spawn Point:\nBots will spawn here if room is owned.");
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(captureTimerTex, GUILayout.Height(100), GUILayout.Width(100));
        GUILayout.Box("Capture Timer:\nVisible if room is being captured or fought over.\nRoom is captured when full.");
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(sliderTex, GUILayout.Height(100), GUILayout.Width(100));
        GUILayout.Box("Target Slider:\nSets the percentage of your total bots to move to that room, from 0-100%.\n" +
            "At 100%, all of your bots will try to move there.\n" +
            "Sliders must total 100%, so you must increase another room to decrease a room from 100%.");
        GUILayout.EndHorizontal();

        GUILayout.EndScrollView();

    }

    void DrawCenturionInstructions()
    {
        scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Height(scrollViewHeight));
        GUILayout.Box("Nearby enemy bots will shoot and damage your health. When it reaches 0, you die " +
            "and respawn in the nearest friendly room.\nYou can fire at enemy bots when your weapon's charge is at 100.\n" +
            "Health will replenish over time when damaged.\nRooms can be captured by standing in them once they are clear of enemy bots.\n" + 
            "While in Centurion mode, an AI of equal capability to the enemy will take over General mode duties for you.");
        GUILayout.EndScrollView();

    }
}
