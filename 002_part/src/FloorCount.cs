/*
 * Marker on a floor segment: remembers whether the player has crossed it, and relays the segment's
 * ID, type and tutorial tag.
 */
using UnityEngine;

public class FloorCount : MonoBehaviour {

	public FloorSegment floorSegment;
	public bool playerPassed;

	public void Reset() {
		playerPassed = false;
	}

	public int GetFloorID() {
		return floorSegment.floorID;
	}

	public int GetFloorType() {
		return floorSegment.GetType();
	}

	public GameTuts.TUTORIAL GetTutType() {
		return floorSegment.tutType;
	}
}
