///\brief Makes a particle system die when it's done.
///
///Attach this to a prefab particle system and it will
///disappear when it runs out of living particles.
using UnityEngine;

public class DieWhenDone : MonoBehaviour
{
	void Update()
	{
		// Once the system stops playing, its GameObject is destroyed on that same frame.
		if(!particleSystem.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
