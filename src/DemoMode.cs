/*
 * Caches this object's RTS and FPS AI components at start; Update does nothing.
 */
using UnityEngine;

public class DemoMode : MonoBehaviour {
	private SimpleAI_RTSPlayer rtsAI;
	private SimpleAI_FPS fpsAI;

	void Start () {
		rtsAI = GetComponent<SimpleAI_RTSPlayer>();
		fpsAI = GetComponent<SimpleAI_FPS>();
	}

	void Update ()
	{
	
	}
}
