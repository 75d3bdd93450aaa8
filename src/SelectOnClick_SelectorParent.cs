using UnityEngine;

/// <summary>
/// On a room: a click tags this room's selector as the one Selected object and, in a match,
/// toggles the room's spawn point.
/// </summary>
public class SelectOnClick_SelectorParent : MonoBehaviour {
	public GameObject selector;

	public void OnMouseDown () {
		GameObject previous = GameObject.FindWithTag("Selected");
		if (previous) {
			previous.tag = "Untagged";
		}
		selector.tag = "Selected";

		StrategyGameData strategyData = FindObjectOfType(typeof(StrategyGameData)) as StrategyGameData;
		if (strategyData) {
			strategyData.SetSpawn(GetComponent<Room>().GetRoomID());
		}
	}
}
