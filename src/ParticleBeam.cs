///\brief Makes the particle beam send particles
///along its laser sight towards a target.
///
///Applied to a single particle system only which
///defines a laser line
using UnityEngine;

public class ParticleBeam : MonoBehaviour
{
	public Vector3 beamStartOffset = new Vector3(0,0,0);
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// Fires a particle beam towards a specified target
	public bool Fire(Vector3 target, float range)
	{
		// Stopping first lets the new start lifetime take effect before the beam is replayed.
		if(particleSystem.isPlaying)
		{
			particleSystem.Stop();
		}
		
		RaycastHit hit = new RaycastHit();
		
		Vector3 start = transform.position + beamStartOffset;
		
		// The ray runs from the offset start point, not from the transform, so the beam can begin
		// at a muzzle.
		bool hitSomething = Physics.Raycast(start
		                                    , Vector3.Normalize(target - start)
		                                    ,out hit
		                                    , range);
		
		if(hitSomething)
		{
			// Lifetime is distance over speed, so particles die where the ray hit; a 20 unit hit
			// at speed 40 gives 0.5 seconds.
			particleSystem.startLifetime = hit.distance / particleSystem.startSpeed;
		}
		else
		{
			// On a miss the beam reaches the full range, for example 40 / 40 = 1 second.
			particleSystem.startLifetime = range / particleSystem.startSpeed;
		}
		transform.LookAt(target);
		
		particleSystem.Play();
		
		// Returns whether the ray hit anything, not whether the target itself was hit.
		return hitSomething;
	}
}
