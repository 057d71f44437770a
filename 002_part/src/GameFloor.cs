using UnityEngine;

/// <summary>
/// The floor that holds the stage's segments.
/// </summary>
public class GameFloor : MonoBehaviour {

	public static GameFloor instance;

	// Each floor away from the start of a ripple flashes this much later.
	public float rippleDelay = 0.05f;

	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}

	/// <summary>
	/// Flashes every segment, outward from floorID.
	/// </summary>
	public void StartRipple (int floorID) {
		foreach (FloorSegment floorSegment in GetComponentsInChildren<FloorSegment>(true)) {
			floorSegment.ColorFlash(Mathf.Abs(floorSegment.floorID - floorID) * rippleDelay);
		}
	}
}
