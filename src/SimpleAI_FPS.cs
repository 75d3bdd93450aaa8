using UnityEngine;
using System;

// Simple ad hoc FPS ai behaviour.
public class SimpleAI_FPS : MonoBehaviour
{
	public float yPos = 3.0f;
	public float baseVelocity = 5.0f;
	public float velocity = 5.0f;
	public float turnTime = 0.5f; //seconds it takes to turn
	private float arrivedEpsilon = 0.2f;

	//player info
	private Team team;
	private Team enemyTeam;

    private Room target;
    private Vector2 posTarget;
    private Quaternion lookRotation;

    private bool moving;

    private bool looking;
    private float lookAmount;
    
    private void Awake()
    {
        /*Normalize creation to be within bounds of 3m of the ground. */
       	transform.Translate( new Vector3(0, yPos - transform.position.y, 0) );
    }

	// Use this for initialization
	void Start ()
	{
		team = GetComponent<Entity>().team_;
		
		if(team == Team.SIDE_A)
		{
			enemyTeam = Team.SIDE_B;
		}
		else
		{
			enemyTeam = Team.SIDE_A;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		Entity entity = GetComponent<Entity>();

		// A bot picks a random neighbor only while idle and standing in a room its own team holds.
		if(!moving && entity.room_ && entity.room_.controller_ == team && entity.room_.neighborRooms.Count > 0)
		{
			//set random target
			int index = UnityEngine.Random.Range(0, entity.room_.neighborRooms.Count);

			target = entity.room_.neighborRooms[index];

			// Movement is on the XZ plane, so the room's Z becomes the Vector2's Y.
			MoveToTarget(new Vector2(target.area_.position.x, target.area_.position.z), true);
		}
		UpdateMovement();
	}
	
	public void Kill()
	{
		moving = false;
		return;
	}

	private void UpdateMovement()
	{
        if(moving)
        {
        	 //compute new velocity
			 Vector2 pos = new Vector2(transform.position.x, transform.position.z);
			 Vector2 dir = posTarget - pos;
			 
			 float dist = Vector2.Distance(pos, posTarget);

			 // Within arrivedEpsilon of the target the bot stops; this also prevents dividing by a
			 // near zero distance.
			 if(dist < arrivedEpsilon)
			 {
			 	moving = false;
			 }
			 else
			 {
			 	// Dividing by dist gives a unit direction, so the speed stays at velocity per
			 	// second whatever the distance.
			 	float xMove = dir.x / dist * (velocity * Time.deltaTime);
			 	float zMove = dir.y / dist * (velocity * Time.deltaTime);
			 	
				transform.Translate(xMove,0,zMove,Space.World); //constant velocity dependent on time
			 }
        }
       
        //rotations
        if(looking)
        {
        	// Takes turnTime seconds; the lookTime argument is not used.
        	lookAmount += (Time.deltaTime / turnTime); //constant rotartion dependendt on time
        	// The Lerp factor goes from 0 toward 1, and rotation stops updating once it passes 1.
        	if(lookAmount > 1) looking = false;
        	else
        		transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, lookAmount);
        }
	}
	
	/* Looks in a certain direction until lookAmount is full. */
	public void LookAtTarget(Vector3 forward, float lookTime)
	{
			lookRotation = Quaternion.LookRotation(forward);
			lookAmount = 0.0f;
			looking = true;
	}
	
	//moves to the specified target
	public void MoveToTarget(Vector2 target, bool face)
	{
		posTarget = target;
		moving = true;
		
		if(face)
		{
			Vector2 pos = new Vector2(transform.position.x, transform.position.z);
			Vector2 dir = posTarget - pos;
			Vector3 vectorDir = new Vector3(dir.x,0,dir.y);
			 
			LookAtTarget(vectorDir, 0.5f);
		}
	}
}
