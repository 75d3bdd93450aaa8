/*
 * Forces a fixed world rotation each frame, after all Update calls.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour {
	
	public Vector3 lockPos = Vector3.zero;
			
	void LateUpdate () {
		transform.rotation = Quaternion.Euler(lockPos);
	}
}
