using UnityEngine;

/// <summary>
/// The Centurion's trigger: Fire1 fires the weapon and, when it fires, sends out a bullet.
/// </summary>
public class FireBullet : MonoBehaviour {
	public GameObject bullet;

	void Update () {
		if (Input.GetButtonDown("Fire1") && GetComponent<FPSPlayerStatus>().FireWeapon()) {
			Instantiate(bullet, transform.position, transform.rotation);
		}
	}
}
