using UnityEngine;

//Generic Menu for game options, used by both /GUI Sytem/Scripts/PauseMenu.cs (replaces GUI in-game) and GUI/Scripts/MainMenu.cs (replaces GUI in main menu)
public class OptionsMenu{

  private const float minSensitivity = 1.0f;
  private const float maxSensitivity = 50.0f;

  private int optionsToolbar;
  private string[] optionsToolbarStrings = new string[] {"Game", "Graphics", "Sound"};
  private Vector2 scrollPosition;

  /// <summary>
  /// Called every OnGUI pass; returns true while the menu stays open and false on the pass where
  /// Back is clicked, so the caller can switch screens.
  /// </summary>
  public bool DrawOptionsMenuGUI(){

    GUILayout.Box("Options");
    GUILayout.Space(10);
    optionsToolbar = GUILayout.Toolbar(optionsToolbar, optionsToolbarStrings);


	if(optionsToolbar == 0){
		PersistentData pd = GameObject.FindGameObjectWithTag("PersistentData").GetComponent<PersistentData>();

		//Does the user have mouse sensitivity joined or seperated?
		Vector2 lastSensitivity = pd.mouseSensitivity;

		// The toggle result is written back and tested in one step, so flipping it switches layout
		// on the same frame.
		if(pd.joinedSensitivity = GUILayout.Toggle(pd.joinedSensitivity, "Mouse Sensitivity")){

			    GUILayout.BeginHorizontal();
			    GUILayout.Label("Sensitivity X & Y: " + pd.mouseSensitivity.x.ToString("F1"));
			    pd.mouseSensitivity.x = GUILayout.HorizontalSlider(pd.mouseSensitivity.x, minSensitivity, maxSensitivity);
			    // Joined mode keeps Y equal to X, so leaving joined mode starts both separate
			    // sliders from the same value.
			    pd.mouseSensitivity.y = pd.mouseSensitivity.x;

		} else {
			    GUILayout.BeginHorizontal();
			    GUILayout.Label("Sensitivity X: " + pd.mouseSensitivity.x.ToString("F1"));
			    pd.mouseSensitivity.x = GUILayout.HorizontalSlider(pd.mouseSensitivity.x, minSensitivity, maxSensitivity);
			    GUILayout.EndHorizontal();

			    GUILayout.BeginHorizontal();
			    GUILayout.Label("Sensitivity Y: " + pd.mouseSensitivity.y.ToString("F1"));
			    pd.mouseSensitivity.y = GUILayout.HorizontalSlider(pd.mouseSensitivity.y, minSensitivity, maxSensitivity);
		 }
			    // Closes the horizontal group from either branch; the joined branch has no
			    // EndHorizontal of its own.
			    GUILayout.EndHorizontal();

		//Are there changes to the current mouse sensitivity?
		if(!lastSensitivity.x.Equals(pd.mouseSensitivity.x) || !lastSensitivity.y.Equals(pd.mouseSensitivity.y)){

			//apply sensitivity changes
			MouseLook[] mouseLook = Object.FindObjectsOfType(typeof(MouseLook)) as MouseLook[]; //use mouse look script, which directly affects sensitivity
			// Only MouseLook objects in the scene now receive the new values; ones created later
			// are not updated here.
			for(int i = 0; i < mouseLook.Length; i++){
				mouseLook[i].sensitivityX = pd.mouseSensitivity.x;
				mouseLook[i].sensitivityY = pd.mouseSensitivity.y;
			}
		}
	}

    if(optionsToolbar == 1){

      //Fullscreen toggle
      GUILayout.BeginHorizontal();
      // Assigning every pass is harmless because the toggle returns the current value unless
      // clicked.
      Screen.fullScreen = GUILayout.Toggle(Screen.fullScreen, "Fullscreen");
     
      //display current resolution
      GUILayout.Label("Current Resolution: ");
      GUILayout.Box(Screen.width.ToString() + "x" +  Screen.height.ToString());
      GUILayout.EndHorizontal();
      GUILayout.Space(10);

      //Display resolution options, scrolling when there are more than 10
      GUILayout.Label("Supported Resolutions:");

      Resolution[] resolutions = Screen.resolutions;
      // Begin and End of the scroll view must use the same test, or the GUILayout groups would not
      // match.
      if(resolutions.Length > 10){
	    scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Height(150));
      }

      foreach (Resolution res in resolutions){

	if(GUILayout.Button(res.width.ToString() + "x" + res.height.ToString())){
	  // Keeps the current fullscreen mode and changes only the size.
	  Screen.SetResolution(res.width, res.height, Screen.fullScreen);
	}
      }
      
      if(resolutions.Length > 10){
	GUILayout.EndScrollView();
      }
    }
    else if(optionsToolbar == 2){
		PersistentData pd = GameObject.FindGameObjectWithTag("PersistentData").GetComponent<PersistentData>();

      GUILayout.BeginHorizontal();
      pd.mute = GUILayout.Toggle(pd.mute, "Mute");
      // While muted, volume is forced to zero each pass, so the slider snaps back to zero; the
      // stored volume is kept and comes back on unmute.
      if(pd.mute)
		AudioListener.volume = 0.0f;
      else
		AudioListener.volume = pd.volume;
      GUILayout.Label("Volume: " + (int)(AudioListener.volume*100));
      AudioListener.volume = GUILayout.HorizontalSlider(AudioListener.volume, 0.0f, 1.0f);
      if(!pd.mute)
		pd.volume = AudioListener.volume;
      GUILayout.EndHorizontal();
    }
    
    GUILayout.Space(10);
    if(GUILayout.Button("Back")){//return only if user wants to go back
      return false;
    }
    
    return true;
  }//DrawOptionsMenuGUI
}
