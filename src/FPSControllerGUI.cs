/*
 * Draws the FPS player's HUD: crosshair or respawn countdown, charge and health boxes, status and
 * objective panels, and a minimap. Update recomputes the screen rectangles every frame from the
 * current screen size, so they follow window resizes. It also cycles the minimap's zoom. OnGUI
 * draws nothing while the UI flag is off or the game is paused.
 */
using UnityEngine;

public class FPSControllerGUI : MonoBehaviour {
	public GUISkin mainSkin;
	public GUISkin statusSkin;
	public GUISkin objectiveSkin;
	public Vector2 healthRectSize = new Vector2(410.0f, 75.0f);
	public Vector2 miniMapRectSize = new Vector2(384.0f, 384.0f);
	public Vector2 crosshairSize = new Vector2(75.0f, 75.0f);
	public Texture2D crosshair;
	public RenderTexture minimapTex;
	public Material minimapMat;
	public Camera minimapCam;

	private Rect healthRect;
	private Rect miniMapRect;
	private Rect chargeRect;

	/// <summary>
	/// The minimap size multiplier cycles through 0, 1 and 2. At 0 the map's rect and the camera's
	/// orthographic size are both zero.
	/// </summary>
	private int mapExpanded = 1;

	private FPSPlayerStatus playerStatus;
	private PlayerFPSObjectives playerObjectives;
	private PauseMenu pauseMenu;

	void Start () {
		playerStatus = GetComponent<FPSPlayerStatus>();
		playerObjectives = GetComponent<PlayerFPSObjectives>();
		pauseMenu = FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
	}

	void Update() {
		// health
		chargeRect = new Rect(Screen.width - (healthRectSize.x + 10),
		                     Screen.height - (healthRectSize.y + 10),
		                     healthRectSize.x, healthRectSize.y);
		// The health box sits in the bottom-left corner and the charge box in the bottom-right. At
		// 1920x1080 with the default 410x75 size, the charge box starts at x=1500, y=995, and the
		// health box at x=10, y=995.
		healthRect = new Rect(10,
		                      Screen.height - (healthRectSize.y + 10),
		                      healthRectSize.x, healthRectSize.y);

		// 2d player map
		miniMapRect = new Rect(Screen.width - (miniMapRectSize.x * mapExpanded + 10),
		                       10,
		                       miniMapRectSize.x * mapExpanded,
		                       miniMapRectSize.y * mapExpanded);
		// The orthographic size scales with the map width: 384/1.3 ≈ 295 at normal size, ≈ 591
		// when expanded, and 0 when hidden.
		minimapCam.orthographicSize = miniMapRectSize.x * mapExpanded / 1.3f;

		// mini-map expand
		if (Input.GetButtonDown("MinimapExpand")) {
			// The press cycles 1→2→0→1. On returning to 1, the camera is moved 50 units above the
			// player.
			mapExpanded = (mapExpanded + 1) % 3;
			if (mapExpanded == 1) {
				Vector3 pos = transform.position;
				pos.y = 50.0f;
				minimapCam.transform.position = pos;
			}
		}
		// While expanded, the camera is pinned every frame 50 units above the world origin,
		// looking straight down.
		if (mapExpanded == 2) {
			minimapCam.transform.position = new Vector3(0.0f, 50.0f, 0.0f);
			minimapCam.transform.rotation = Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
		}
	}
	
	private void OnGUI() {
		PersistentData data = FindObjectOfType(typeof(PersistentData)) as PersistentData;
		if (!data.ui) return;
		GUI.skin = mainSkin;

		// Paused menu
		if (pauseMenu.isPaused) {
			return;
		}

		// If alive, draw everything
		if (playerStatus.Alive()) {
			GUI.DrawTexture( new Rect((Screen.width / 2) - (crosshairSize.x / 2), (Screen.height / 2) - (crosshairSize.y / 2), crosshairSize.x, crosshairSize.y), crosshair);
		} else {
			GUI.Box(new Rect(Screen.width/2 - 100, Screen.height/2 - 15, 250, 50), "Respawning in " + playerStatus.RespawnTimer().ToString("F1"));
		}
		
		// The font size and content color are changed only for the charge and health boxes, then
		// restored. Red therefore tints only the health box.
		int size = GUI.skin.box.fontSize;
		GUI.skin.box.fontSize = 64;
		GUI.Box(chargeRect,  "Charge: " + playerStatus.charge.ToString("F0") + "%");
		Color col = GUI.contentColor;
		if (playerStatus.playerHit) {
			GUI.contentColor = Color.red;
		}
		GUI.Box(healthRect,  "Health: " + playerStatus.health.ToString("F0"));
		GUI.contentColor = col;
		GUI.skin.box.fontSize = size;
	
		GUILayout.BeginHorizontal();

		// Player Status
		GUI.skin = statusSkin;
		GUILayout.BeginArea (new Rect(10, 10, 250, 300));
		playerStatus.StatusGUIWindowFunc(0);
		GUILayout.EndArea();

		// Objective
		if (playerObjectives.ActiveMission()) {
			GUI.skin = objectiveSkin;
			GUILayout.BeginArea(new Rect(270, 10, 500, 150));
			playerObjectives.ObjectiveGUIWindowFunc(1);
			GUILayout.EndArea();
		}

		GUILayout.EndHorizontal();

		// 2d player map: will only have a minimap texture on the last rendering pass.
		if (Event.current.type == EventType.Repaint) {
			// The texture is drawn with Graphics.DrawTexture, so it is restricted to the Repaint
			// event.
			Graphics.DrawTexture(miniMapRect, minimapTex, minimapMat);
		}
	}
}
