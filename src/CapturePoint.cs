/*
 * Unity component whose Start and Update callbacks currently do no work.
 */
using UnityEngine;

public class CapturePoint : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
