using UnityEngine;

//Keeps track of the status of the player
// - Keep track of player's health, allows damaging and healing of the player
public class FPSPlayerStatus : MonoBehaviour{
	
    //---------------Constant Values------------------
    private const float limitHealth = 500;
    private const float limitHealthRecharge = 70;
    private const float limitChargeRecharge = 500;
    //------------------------------------------------

	public bool remote;//True if this is a remote player
	public float weaponRange = 150;
	public bool friendlyFire;
    public bool networkControlled = true;

    //---------Temporary variables-------
    private int limitLevel = 5;
    //-----------------------------------

	//Assigned to this player's team
	public Team team{get;set;}
	//True if player has been hit already
	public bool playerHit {get; private set;}
	//Player's current health. Should use get/set methods to get full effect
	public float health {get; private set;}
	//Player's maximum health
	public float maxHealth {get; private set;}
	//Speed that this player's health will recharge at.
	public float healthRechargeRate {get; private set;}
	//Amount of charge player has. 100 is max and 0 is minimum
	public float charge {get; private set;}
	//Speed that this player's charge will recharge at.
	public float chargeRechargeRate {get; private set;}

	//Timer that keeps track of how long player has been damaged for
	private float playerDamageTimer;
	//Count down timer for when this player respawns
	private float respawnTimer;
	//Level that defines what upgrades the player has
	public int level {get; private set;}
	//Experience that upgrades the player's level
	public int experience {get; private set;}
	//Leveling up timer
	private float levelingUpTimer;

	public event PlayerKilledBotEventHandler PlayerKilledABot;

	public HallwayZone fastFieldLocation;
	public HallwayZone slowFieldLocation;
	
	//Texture used by GUI to display health
	public Texture2D healthTex;
	//Texture used by GUI to display charge
	public Texture2D chargeTex;
	//Texture used by GUI to display upgrade level
	public Texture2D haveLevel;
	//Texture used by GUI to display no upgrade level
	public Texture2D noLevel;

	//Cached start position
	private Vector3 startPos;
	//Cached start rotation
	private Quaternion startRot;
	
	public AudioClip playerDamaged;
	public AudioClip playerHealthLow;
	public AudioClip playerDeath;
	
	private AudioSource audioSource;
	private bool playingAlert;
	
	private GameData gameData;
	private PauseMenu pauseMenu;
	private MouseLook mouseLookCam;
	private MouseLook mouseLookFps;
	private PlayerFPSObjectives objectives;
	public CommandList commandList;
	public MasterBotController botController;

	private Transform FPSCamera;

	//Material to set the player's avatar to be if it is red
	public Material redMaterial;
	//Material to set player's avatar to be if it is blue
	public Material blueMaterial;

	//Constructor that initializes data before Awake()
	private FPSPlayerStatus()
	{
		weaponRange = 150;
		health = 100;
		maxHealth = 100;
		healthRechargeRate = 20;
		charge = 100;
		chargeRechargeRate = 50;
		level = 1;
		experience = 0;
	}
	
	//Use this for initialization
	void Awake(){
		botController = FindObjectOfType(typeof(MasterBotController)) as MasterBotController;
		gameData = FindObjectOfType(typeof(GameData)) as GameData;

		if(!remote){
			team = gameData.playerTeam;
			mouseLookCam = transform.Find("FPS Camera").GetComponent<MouseLook>();
			mouseLookFps = GetComponent<MouseLook>();

			pauseMenu = FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
			pauseMenu.mouseLookCam = mouseLookCam;
			pauseMenu.mouseLookFps = mouseLookFps;

			objectives = GetComponent<PlayerFPSObjectives>();
		}
	}
	
	void Start(){
		//Cache start position and rotation
		startPos = transform.position;
		startRot = transform.rotation;

		//Initialize avatar's entity data
		transform.GetComponent<Entity>().team_ = team;
		transform.GetComponent<Entity>().roomSystem_ = FindObjectOfType(typeof(RoomSystem)) as RoomSystem;
		
		audioSource = GetComponent<AudioSource>();

		if(!remote){
			PersistentData data = FindObjectOfType(typeof(PersistentData)) as PersistentData;
			mouseLookCam.sensitivityX = data.mouseSensitivity.x;
			mouseLookCam.sensitivityY = data.mouseSensitivity.y;
			mouseLookFps.sensitivityX = data.mouseSensitivity.x;
			mouseLookFps.sensitivityY = data.mouseSensitivity.y;
		}

		PlayerKilledABot += OnBotKill;

		playerHit = false;
		friendlyFire = true;

		if(remote){
			if(team == Team.SIDE_A)
				transform.FindChild("RedPlayer").renderer.enabled = true;
			else
				transform.FindChild("BluePlayer").renderer.enabled = true;
		}

		// Cache FPS camera
		FPSCamera = transform.Find("FPS Camera");
	}
	
	//Update is called once per frame
	void Update(){
		
		// The timer counts down while above zero; once it reaches zero with health at zero the
		// player respawns on the following frame, so the 1.5 second default is the full death
		// delay. A player put out for good (maxHealth 0) never respawns.
		if (respawnTimer > 0)
			respawnTimer -= Time.deltaTime;
		else if(health == 0 && respawnTimer <= 0 && maxHealth > 0)
			RespawnPlayer();
		
		if(levelingUpTimer >= 0)
			levelingUpTimer -= Time.deltaTime;
		
		// Health only regenerates while above zero, so a dead player stays at zero until
		// RespawnPlayer sets it back to maxHealth.
		if(health < maxHealth && health > 0){
			health += Time.deltaTime * healthRechargeRate;
		} else if(health > maxHealth) {
			health = maxHealth;
		}

		// Charge can overshoot 100 by one frame's worth before being clamped back to 100 on the
		// next frame.
		if(charge < 100){
			charge += Time.deltaTime * chargeRechargeRate;
		}else{
			charge = 100;
		}
		
		// playerHit clears 3 seconds after the most recent DamagePlayer call, because each hit
		// resets playerDamageTimer to zero.
		if(playerHit){
			playerDamageTimer += Time.deltaTime;
			if(playerDamageTimer > 3)
				playerHit = false;
		}
		
		if(!remote){
            // Debug key that grants 1501 experience, enough to pass the 500*(level+1) threshold up
            // to level 1 to 2 and 2 to 3.
            if(Input.GetKeyDown("]")) {
                experience += 1501;
                CheckLevelUp();
            }

            if(Input.GetButtonDown("SlowField")) {
                Entity entity = GetComponent<Entity>();

                if(entity.hallway_) {
                    Debug.Log("slow....");
                    if(slowFieldLocation != null) {
                        slowFieldLocation.slowField = false;
                    }
                    // Only one hallway holds this player's slow field at a time; the previous one
                    // is switched off before the new one is set.
                    slowFieldLocation = entity.hallway_;
                    slowFieldLocation.slowField = true;
                }
            }

            if(Input.GetButtonDown("FastField")) {
                Entity entity = GetComponent<Entity>();

                if(entity.hallway_) {
                    Debug.Log("FAST!!!!");
                    if(fastFieldLocation != null) {
                        fastFieldLocation.fastField = false;
                    }
                    fastFieldLocation = entity.hallway_;
                    fastFieldLocation.fastField = true;
                }
            }

            // The alert is looped and latched by playingAlert, so it starts once below 20 health
            // and stops once health is back at 20 or more.
            if(health < 20 && !playingAlert) {
                audioSource.clip = playerHealthLow;
                audioSource.loop = true;
                audioSource.Play();
                playingAlert = true;
            }
            else if(health >= 20 && playingAlert) {
                audioSource.Stop();
                playingAlert = false;
            }
		}
	}
	
	public void StatusGUIWindowFunc(int windowID){
		// Holding CheckLevel or the 3 second window after a level up shows the detailed panel,
		// including streak data from objectives, which is only assigned for a local player.
		if(Input.GetButton("CheckLevel") || levelingUpTimer > 0){
			GUILayout.Label("Level:  " + level.ToString()+"\n"+
                                      "Exp:    "+experience.ToString()+"\n"+
                                      "Streak: "+objectives.stats.streak.ToString()+"\n"+ 
                                 "Top Streak: "+objectives.stats.streakHighest.ToString());
			GUILayout.BeginHorizontal();
			GUILayout.Label(healthTex,GUILayout.MaxWidth(32),GUILayout.MaxHeight(32));
			
			// Draws one level slot for each level up to limitLevel.
			for(int i=1; i <= limitLevel; i++){
				if(level >= i)
					GUILayout.Label(haveLevel, GUILayout.MaxWidth(32), GUILayout.MaxHeight(32));
				else
					GUILayout.Label(noLevel, GUILayout.MaxWidth(32), GUILayout.MaxHeight(32));
			}
			GUILayout.EndHorizontal();
			
		} else{
			GUILayout.Label("Lvl: " + level.ToString()+"\n"+"Exp: "+experience.ToString());
		}
	}
	
	//Returns false if cant fire the weapon
	public bool FireWeapon(){
		// A shot costs the full 100 charge, so firing needs a completely recharged weapon. At
		// level 1 with a recharge rate of 50 per second that takes 2 seconds.
		if(charge < 100 || pauseMenu.isPaused)
			return false;
		charge -= 100;
		RaycastHit hit;
		hit = new RaycastHit();

        Vector3 FPSCameraForward;
        
        // Use camera if there is one
        if (FPSCamera != null) 
			FPSCameraForward = FPSCamera.forward;
		else // Use player otherwise
			FPSCameraForward = transform.forward;

        // The ray starts at the player's position but follows the camera's facing, so vertical aim
        // comes from the camera.
        bool isHit = Physics.Raycast(transform.position, FPSCameraForward, out hit, weaponRange);
		
		if(isHit){
			SimpleBot bot = hit.transform.GetComponentInChildren<SimpleBot>();
			if(bot != null){
				Team team = bot.GetComponent<Entity>().team_;
				// Bots on the player's own team can be attacked only while friendlyFire is true,
				// and Start always sets it to true.
				if(team != gameData.playerTeam || friendlyFire)
					commandList.RequestCommand(new PlayerAttackBotCommand((int)this.team, bot.botID, gameData, botController));
			}else{
				FPSPlayerStatus player=null;
				// Hit players are found through the hit transform's parent, so a collider with no
				// parent never counts as a player hit.
				if(hit.transform != null && hit.transform.parent != null)
					player = hit.transform.parent.GetComponentInChildren<FPSPlayerStatus>();
				if(player != null)
                    commandList.RequestCommand(new PlayerAttackPlayerCommand((int)team, gameData));
			}
		}
		
		return true;
	}
	
	//Check if player is alive or not.
	public bool Alive(){
		return health > 0;
	}
	
	//Damage Player and return health
	public float DamagePlayer(int damageAmt){
		playerHit = true;
		playerDamageTimer = 0.0f;
		// Health may go below zero here; KillPlayer then pins it at exactly zero, which the
		// respawn check in Update needs.
		health -= damageAmt;
		//Take care of sound
		audioSource.PlayOneShot(playerDamaged);
		
		if(!Alive()){
			KillPlayer();
		}
		return health;
	}

	//Returns the timer.. if zero respawn
	public float RespawnTimer(){
		return respawnTimer;
	}
	
	//Puts player in death mode... cant control character but game goes on still around him
	public void KillPlayer(float respawnTime = 1.5f){
		// The low-health loop is stopped first so the death clip isn't masked, and playingAlert is
		// cleared so the alert can start again after respawn.
		audioSource.Stop();
		playingAlert = false;
		audioSource.PlayOneShot(playerDeath);
		health = 0;
		
		respawnTimer = respawnTime;
		
		if(!remote){
			GetComponent<CharacterController>().enabled = false;
			mouseLookCam.enabled = false;
			mouseLookFps.enabled = false;
			GetComponent<CharacterMotor>().enabled = false;
			GetComponent<FPSInputController>().enabled = false;
		    GetComponent<FireBullet>().enabled = false;
		}else{
			if(!GetComponent<SimpleAI_FPS>())
				Debug.LogError("There is no AI and this is a remote player!");
			GetComponent<SimpleAI_FPS>().Kill();
			if(team == Team.SIDE_A)
				transform.FindChild("RedPlayer").renderer.enabled = false;
			else
				transform.FindChild("BluePlayer").renderer.enabled = false;
		}
		GetComponent<Entity>().KillEntity();
		GetComponent<Entity>().enabled = false;
	}
	
	//Respawns the player
	public void RespawnPlayer(){
		var controlledRooms = transform.GetComponent<Entity>().roomSystem_.GetControlledRooms(team);
		// Controls come back only when there is a room to respawn in.
		if(!remote && controlledRooms.Count > 0){
			GetComponent<CharacterController>().enabled = true;
			mouseLookCam.enabled = true;
			mouseLookFps.enabled = true;
			GetComponent<CharacterMotor>().enabled = true;
			GetComponent<FPSInputController>().enabled = true;
            GetComponent<FireBullet>().enabled = true;
		}else if(remote){
			if(team == Team.SIDE_A)
				transform.FindChild("RedPlayer").renderer.enabled = true;
			else
				transform.FindChild("BluePlayer").renderer.enabled = true;
		}
		GetComponent<Entity>().enabled = true;

		//Respawn!
		// With no rooms held by the team there is nowhere to respawn, so the player is put out
		// permanently.
		if(controlledRooms.Count == 0){
			KillPlayerNoRespawn();
        }else{
			Room closestRoom = controlledRooms[0];
			float closestDist = Vector3.Distance(transform.position, closestRoom.GetPosition());
			foreach(Room room in controlledRooms){
				float roomDist = Vector3.Distance(transform.position, room.GetPosition());
				if(roomDist < closestDist){
					closestDist = roomDist;
					closestRoom = room;
				}
			}
			// Only x and z come from the room; y keeps the original spawn height so the player
			// isn't placed at the room's own height.
			Vector3 respawnPos = new Vector3(closestRoom.GetPosition().x, startPos.y, closestRoom.GetPosition().z);
			transform.position = respawnPos;
			transform.rotation = startRot;
		}
		
		// This runs after KillPlayerNoRespawn too, and since that set maxHealth to 0, health
		// becomes 0 as well and Update respawns the player no more.
		health = maxHealth;
		respawnTimer = 0;
	}


	//Treat the player as if its dead.. but don't respawn
	public void KillPlayerNoRespawn(){
		// With maxHealth at 0, regeneration never starts and RespawnPlayer restores health to 0.
		maxHealth = 0;
		GetComponent<Entity>().KillEntity();
		GetComponent<Entity>().enabled = false;
		if(remote){
			if(team == Team.SIDE_A)
				transform.FindChild("RedPlayer").renderer.enabled = false;
			else
				transform.FindChild("BluePlayer").renderer.enabled = false;
		}
	}
	
	//Checks to see if the player can level up and updates states if so.
	private void CheckLevelUp(){
		// Each level costs 500*(next level) experience, with the remainder kept. For example,
		// going from level 1 to 2 needs 1000, and 1501 leaves 501.
		if(experience >= 500*(level+1) && level < limitLevel){
			experience -= 500*(level+1);
			if(experience < 0)
				experience = 0;

			level += 1;
			levelingUpTimer = 3.0f;
			
			// Stats scale linearly with level out of 5. At level 2 that gives 0.4, so maxHealth is
			// 200, the health recharge rate is 28 and the charge recharge rate is 200.
			float percentLevel = (float)level / limitLevel;
			maxHealth = percentLevel * limitHealth;
			healthRechargeRate = percentLevel*limitHealthRecharge;
			chargeRechargeRate = percentLevel*limitChargeRecharge;
		}
	}
	
	//Triggers when bot kill events happen
	private void OnBotKill(){
		experience += 100;
		CheckLevelUp();
	}

	//Calls after a mission is complete and levels up the player
	public void OnMissionCompletion(int exp = 1500){
		experience += exp;
		CheckLevelUp();
	}

	//If you can't trigger this event inside of this script, call this from MouseLook's GUI function when a bot is killed.
	public void TriggerGUIBotKillEvent(){
		// Experience from bot kills is only awarded on the local player's instance.
		if(!remote)
			PlayerKilledABot();//Only call this if its not a remote player.
	}
}//end public class
