/*
 * Switches the local player between an FPS controller and a strategy controller, and glides the
 * newly active camera from the old view to the new one. Start picks the friendly BotTeamController
 * and the starting mode from GameData. Update starts a swap on button press, then blends the
 * camera frame by frame until its velocity settles. The two Activate methods also turn the
 * friendly team's RTS AI on only while the FPS controller is active.
 */
using UnityEngine;

public class ControllerSwap : MonoBehaviour {
	public GameObject FpsController;
	public GameObject StrategyController;
	public bool strategyActive;

	private float rotT;
	private float rotTd;

	private bool switching;
	private bool intoFPS;
	private bool firstSwitch;

	public AudioClip[] toFPSSound;
	public AudioClip[] toStratSound;

	/// <summary>
	/// Start sets this to the last controller whose team matches the player's team. Both Activate
	/// methods dereference it, so one must exist before Start picks the first mode.
	/// </summary>
	private BotTeamController friendlyController;

	private PauseMenu pauseMenu;

	public void Start() {
		GameData data = FindObjectOfType(typeof(GameData)) as GameData;
		pauseMenu = FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
		BotTeamController[] teamControllers = FindObjectsOfType(typeof(BotTeamController)) as BotTeamController[];
		foreach (BotTeamController controller in teamControllers) {
			if (controller.team_ == data.playerTeam) {
				friendlyController = controller;
			}
		}
		
		if (data.playerRole == GameData.PLAYER_ROLE.ROLE_FPS) {
			ActivateFPSPlayer();
		} else {
			ActivateStrategyPlayer();
		}
	}

    /// <summary>
    /// Swapping is only offered while disconnected from the network and while the pause menu is
    /// closed.
    /// </summary>
    private void Update() {
		// Switch camera
		if (Network.peerType == NetworkPeerType.Disconnected && 
			Input.GetButtonDown("ControllerSwap") && !pauseMenu.isPaused) {
            switching = true;
			firstSwitch = true;

			// SWITCH!
            if (FpsController.activeInHierarchy) {
                ActivateStrategyPlayer();
				intoFPS = false;
				GetComponent<AudioSource>().PlayOneShot(toStratSound[Random.Range(0, toStratSound.Length)]);
            } else if (StrategyController.activeInHierarchy) {
                ActivateFPSPlayer();
				intoFPS = true;
				GetComponent<AudioSource>().PlayOneShot(toFPSSound[Random.Range(0, toFPSSound.Length)]);
            }
        }

        if (switching) { // Smoothly lerp into new camera position and rotation.
            // The origin is the controller just activated and the destination is the one just
            // left; the camera is the child of the new controller.
            Transform origin = intoFPS ? 
				FpsController.transform : 
				StrategyController.transform;
            Transform destination = intoFPS ? 
				StrategyController.transform : 
				FpsController.transform;
            Transform camera = intoFPS ? origin.Find("FPS Camera") : origin.Find("Strategy Camera");

			if (firstSwitch) {
				// The step size is tied to the first frame's deltaTime; at 60 fps it is 0.0167 /
				// 0.3, so the rotation blend takes about 0.3 seconds, like the position.
				rotTd = (Time.deltaTime / 0.3f);
				rotT = 0;
                // The camera is first snapped to the old controller's pose, so the blend starts
                // from where the view just was.
                camera.position = destination.position;
                camera.rotation = destination.rotation;
				firstSwitch = false;
				
                // MouseLook stays off on the FPS camera and controller until the blend ends below.
                if (intoFPS) {
                    camera.GetComponent<MouseLook>().enabled = false;
					origin.GetComponent<MouseLook>().enabled = false;
                }
            }
			
            camera.position = Vector3.SmoothDamp(camera.position, origin.transform.position, ref currVelP, 0.3f);
            // Lerp clamps rotT to 1, so after about 0.3 seconds of steps the rotation reaches the
            // origin's.
            camera.rotation = Quaternion.Lerp(camera.rotation, origin.transform.rotation, rotT);
			
			rotT += rotTd;

            // The blend ends once every velocity component is under 0.1. Then the pose snaps
            // exactly onto the origin.
            if (Mathf.Abs(currVelP.x) < 0.1f && Mathf.Abs(currVelP.y) < 0.1f && Mathf.Abs(currVelP.z) < 0.1f) {
                switching = false;
				camera.position = origin.position;
				camera.rotation = origin.rotation;

				if (intoFPS) {
                    camera.GetComponent<MouseLook>().enabled = true;
					origin.GetComponent<MouseLook>().enabled = true;
                }
            }
        }
    }
	
	/// <summary>
	/// SmoothDamp's velocity state. It is never reset, so it carries over from one switch to the
	/// next.
	/// </summary>
	private Vector3 currVelP = Vector3.zero;
	
	/// <summary>
	/// The friendly RTS AI is turned off and the cursor is freed while the strategy view is active.
	/// </summary>
	public void ActivateStrategyPlayer() {
        FpsController.SetActive(false);
        StrategyController.SetActive(true);
		strategyActive = true;
        friendlyController.GetComponent<SimpleAI_RTSPlayer>().enabled = false;
        Screen.lockCursor = false;
    }

    public void ActivateFPSPlayer() {
        StrategyController.SetActive(false);
        FpsController.SetActive(true);
		strategyActive = false;
        friendlyController.GetComponent<SimpleAI_RTSPlayer>().enabled = true;
        Screen.lockCursor = true;
    }
}
