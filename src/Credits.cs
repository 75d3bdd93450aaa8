/*
 * Lays out a credits screen with GUILayout, so it must run inside OnGUI; returns true while it
 * should stay shown, false when Back is clicked.
 */
using UnityEngine;

public class Credits {
    public GUISkin CreditsSkin;

    public Credits() {
    }

    public bool DrawCreditsGUI() {
        GUI.skin = CreditsSkin;
        // Sizes are set on the skin's shared box style, so later GUI code keeps the last one.
        GUI.skin.box.fontSize = 20;
        GUILayout.Box("Credits");

        GUILayout.Space(10);

        GUI.skin.box.fontSize = 14;
        GUILayout.Box("President:\nAlex Morgan");

        GUILayout.Space(10);

        GUILayout.Box("Instructor:\nSam Rivera");

        GUILayout.Space(10);

        GUILayout.Box("Programmers:\nJordan Blake\nCasey Lund");

        GUILayout.Space(10);

        GUILayout.Box("Special Thanks:\nRiley Hart");

        GUILayout.Space(10);

        GUI.skin.box.fontSize = 12;
        GUILayout.Box("(c) 2013 MireRel (USA) Corporation, All Rights Reserved.");

        GUILayout.Space(10);

        if (GUILayout.Button("Back")) {
            return false;
        }

        return true;
    }
}
