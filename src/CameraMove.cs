/*
 * Moves the object each frame by the Vertical, Horizontal and Zoom input axes along its own y, x
 * and z axes, then clamps its world position into the box from minBoundary to maxBoundary.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {

    public Vector3 minBoundary = new Vector3(-50.0f, 1.0f, -50.0f);
    public Vector3 maxBoundary = new Vector3(5000, 5000, 5000);
    
    
    // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	    float moveVertical = Input.GetAxis("Vertical");
        float moveHorizontal = Input.GetAxis("Horizontal");
        float zoom = Input.GetAxis("Zoom");
        transform.Translate(0, 0, zoom);
        transform.Translate(moveHorizontal, 0, 0);
        transform.Translate(0, moveVertical, 0);

        Vector3 v3Pos;
        // The clamp runs after all three moves, so a y of 0.4 is pushed back up to 1.
        v3Pos.x = Mathf.Clamp(transform.position.x, minBoundary.x, maxBoundary.x );
        v3Pos.y = Mathf.Clamp(transform.position.y, minBoundary.y, maxBoundary.y );
        v3Pos.z = Mathf.Clamp(transform.position.z, minBoundary.z, maxBoundary.z );

        transform.position = v3Pos;
	}
}
