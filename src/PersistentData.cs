using UnityEngine;

/// <summary>
/// Options the menus change, kept from the first scene on. K (Cinematic Mode) turns ui off and on,
/// which hides the HUD and the strategy overlay.
/// </summary>
public class PersistentData : MonoBehaviour {
	public Vector2 mouseSensitivity = new Vector2(15.0f, 15.0f);
	public bool joinedSensitivity = true;
	public bool mute;
	public float volume = 1.0f;
	public bool ui = true;

	void Awake () {
		DontDestroyOnLoad(this);
	}

	void Update () {
		if (Input.GetKeyDown("k")) {
			ui = !ui;
		}
	}
}
