/*
 * Shows this object's renderer only while its room is capturing or in battle, and drives the
 * material's _Cutoff from that room's capture progress.
 */
using UnityEngine;

public class RoomData : MonoBehaviour {

	// Use this for initialization
	void Start () {
		displayed = false;
		renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(room_ == null)
			room_ = ((RoomSystem)FindObjectOfType(typeof(RoomSystem))).GetRoomByID(id);

		if(displayed){
			// InverseLerp clamps to 0..1; for example, 5 seconds of a 20-second capture gives
			// 0.25.
			renderer.material.SetFloat("_Cutoff", Mathf.InverseLerp(0, room_.CaptureTime, room_.captureTimer_));
		}
		
		if(room_.status_ == RoomStatus.CAPTURING || room_.status_ == RoomStatus.BATTLE)
		{
			if(displayed == false)
			{
				displayed = true;
				renderer.enabled = true;
			}
		}
		else if(room_.status_ != RoomStatus.CAPTURING && room_.status_ != RoomStatus.BATTLE && displayed)
		{
			displayed = false;
			renderer.enabled = false;
		}
	
	}
	
	public Room room_;
	public int id;
	private bool displayed;
}
