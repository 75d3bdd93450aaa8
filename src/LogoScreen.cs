/*
 * Shows a centered logo, then loads the next scene in build order after two seconds or as soon as
 * a skip, fire or right-button-release input arrives.
 */
using UnityEngine;

public class LogoScreen : MonoBehaviour {

    public Texture2D logo;
    public GUISkin logoSkin;
    float timer;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetButtonDown("SkipScreen") || Input.GetButtonDown("Fire1") || Input.GetButtonUp("Fire2"))
        {
            Application.LoadLevel(Application.loadedLevel + 1);
        }
        // The timer builds up from frame time, so the switch happens on the first frame after 2.0
        // seconds have passed, whatever the frame rate.
        timer += Time.deltaTime;
        if (timer > 2.0f)
        {
            Application.LoadLevel(Application.loadedLevel + 1);
        }
	}

    void OnGUI()
    {
        GUI.skin = logoSkin;
        // Centers the logo at its own pixel size; for example, a 256-pixel-wide logo on a
        // 1280-pixel screen starts at x = 512.
        GUI.Label(new Rect(Screen.width / 2 - logo.width / 2, Screen.height / 2 - logo.height / 2, logo.width, logo.height), logo);
    }
}
