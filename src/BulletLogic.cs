using UnityEngine;

/// <summary>
/// Destroys the bullet object once it has lived for lifetimeSecs.
/// </summary>
public class BulletLogic : MonoBehaviour
{
	public float lifetimeSecs = 1.0f;
	private float currTime = 0.0f;

	// Use this for initialization
	void Start ()
	{
		currTime = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		currTime += Time.deltaTime;
		if (currTime > lifetimeSecs) {
			Destroy(this.gameObject);		
		}
	}

}
