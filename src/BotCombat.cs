///\brief Manages bot combat behaviour.
///
///Handles bot health, firing and destruction
using UnityEngine;

public class BotCombat : MonoBehaviour
{
    public MasterBotController botMaster;
    public CommandList commandList;
    
	public BotTeamController friendlyTeam;
	public BotTeamController enemyTeam;
	public FPSPlayerStatus enemyPlayer;
	
	public AudioClip botDestroyed;
	public AudioClip botDamaged;
	public AudioClip botFire;
	private AudioSource audioSource;

	public float range_ = 40f;
	
	public float weaponCharge_;
	private float rechargeTimer_;
	
	private int health_ = 3;
	
	private float botFlashTimer;
	private float flashTime = 0.125f;
	public Material flashMaterial;
	public Material teamMaterial;
	private bool flashing = false;

	public SimpleBot LAST_DETECTED_CLOSEST = null;
	public float LAST_DETECTED_DIST = Mathf.Infinity;

	/// <summary>
	/// Attacks are only requested through the command list, never applied directly, so every client
	/// sees the same order of hits.
	/// </summary>
	private bool AttackClosestEnemyBot()
	{
		float distance;
		Entity agent = transform.GetComponent<Entity>();
		Entity closest;

		if(agent.room_)
		{
			closest = agent.roomSystem_.GetClosestEntityInRoom(agent.room_
			                                                   , enemyTeam.team_
			                                                   , transform.position
			                                                   , out distance);
		}
		else if(agent.hallway_)
		{
			closest = agent.roomSystem_.GetClosestEntityInHallway(agent.hallway_
			                                                   , enemyTeam.team_
			                                                   , transform.position
			                                                   , out distance);
		}
		else
		{
			// A bot in neither a room nor a hallway cannot search for targets and does not fire.
			return false;
		}
		
		// The distance returned by the room system is compared to the range directly, so it must
		// be a true distance and not a squared one.
		if(distance <= range_)
		{
			SimpleBot targetBot = closest.GetComponent<SimpleBot>();
			
			if(targetBot)
			{
                commandList.RequestCommand(new BotAttackBotCommand(transform.GetComponent<SimpleBot>().botID, targetBot.botID, botMaster));
			}
            else 
            { 
                commandList.RequestCommand(new BotAttackPlayerCommand(transform.GetComponent<SimpleBot>().botID
                                                                      ,(int)enemyTeam.team_, botMaster));
            }
			
			// Returning true resets the recharge timer; a false result leaves it below zero, so
			// the search runs again next frame.
			return true;
		}
		
		return false;
	}
	
	public void AttackBot(int botID)
	{
		SimpleBot targetBot = botMaster.GetBot(botID);
		
		if(targetBot)
		{
			/* &hack */
			transform.GetComponent<SimpleBot>().LookAtTarget(targetBot.transform.position - transform.position, 0.5f);
			// Damage is applied before the beam plays; the target removes itself in its own Update
			// once health reaches zero.
			targetBot.transform.GetComponent<BotCombat>().DamageBot();
			transform.GetComponentInChildren<ParticleBeam>().Fire(targetBot.transform.position, range_);
			audioSource.PlayOneShot(botFire);
		}
	}
	
	public void AttackPlayer(int team)
	{
		if(enemyPlayer && enemyPlayer.Alive())
		{
			/* &hack */
			transform.GetComponent<SimpleBot>().LookAtTarget(enemyPlayer.transform.position - transform.position, 0.5f);
			enemyPlayer.DamagePlayer(9);
			transform.GetComponentInChildren<ParticleBeam>().Fire(enemyPlayer.transform.position, range_);
			audioSource.PlayOneShot(botFire, 0.6f);
		}
	}
	
	/// Called externally to damage this bot.
	/// Returns true if bot died
	public bool DamageBot()
	{
		// Each hit takes one point, so a bot with 3 health dies on the third hit.
		health_--;
		FlashBot();
		
		audioSource.PlayOneShot(botDamaged);
		
		// The bot is not destroyed here; Update sees health at or below zero and calls
		// KillThisBot.
		if(health_ <= 0)
		{
			return true;
		}
		
		return false;
	}
	
	public void FlashBot()
	{
		transform.FindChild("BotBody").
			renderer.material = flashMaterial;
		
		// The flash lasts flashTime seconds, counted down in UpdateFlash.
		botFlashTimer = flashTime;
		flashing = true;
	}
	
	private void UpdateFlash()
	{
		if(flashing)
		{
			botFlashTimer -= Time.deltaTime;
			
			if(botFlashTimer <= 0)
			{
				transform.FindChild("BotBody").
					renderer.material = teamMaterial;
			}
		}
	}
	
	public void KillThisBot()
	{
		// The entity leaves its room or hallway first, so room counts no longer include it.
		transform.GetComponent<Entity>().KillEntity();
		transform.GetComponent<SimpleBot>().KillSimpleBot();
		// The team only queues the bot here; it leaves the team lists on the team's next Update.
		friendlyTeam.KillBot(transform.GetComponent<SimpleBot>());
		Instantiate(   Resources.Load("Prefabs/BotExplosion")
		             , transform.position, transform.rotation);
		Destroy(gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{
		rechargeTimer_ = weaponCharge_;
		audioSource = GetComponent<AudioSource>();

		// Side A beams are tinted warm and the other side cool, both at 0.2 alpha.
		if(friendlyTeam.team_ == Team.SIDE_A)
		{
			transform.GetComponentInChildren<ParticleBeam>().particleSystem.
				startColor = new Color(1.0f, 0.75f, 0.5f, 0.2f);
		}
		else
		{
			transform.GetComponentInChildren<ParticleBeam>().particleSystem.
				startColor = new Color(0.5f, 0.75f, 1.0f, 0.2f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Death is checked before anything else, so a dead bot neither flashes nor fires again.
		if(health_ <= 0)
		{
			KillThisBot();
			return;
		}
		
		UpdateFlash();
		
		rechargeTimer_ -= Time.deltaTime;
		
		// The timer goes negative after weaponCharge_ seconds and is refilled only after an attack
		// is requested.
		if(rechargeTimer_ < 0)
		{
			bool attacked = AttackClosestEnemyBot();
			
			if(attacked == true)
			{
				rechargeTimer_ = weaponCharge_;
			}
		}
	}
}
