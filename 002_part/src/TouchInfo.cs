using UnityEngine;

/// <summary>
/// One finger's state for the stage, filled by GameStage each frame. The touched object is picked
/// when the press starts and kept while the finger stays down, so a drag holds on to what it
/// grabbed; distances and swipes are in screen points from the press point.
/// </summary>
[System.Serializable]
public class TouchInfo {

	private Transform hitObject;
	private Transform collectObject;
	private bool pressed = false;
	private bool locked = false;
	private Vector3 pressPoint;
	private Vector3 tapDistance;

	// Vertical swipe, down positive, and horizontal swipe, right positive.
	public float getAngleCached;
	public float getAngle2Cached;

	/// <summary>
	/// A finger is down at screenPoint. On the first frame of the press the nearest touchable and
	/// collectable colliders under it are picked through gameCamera.
	/// </summary>
	public void Press(Vector3 screenPoint, Camera gameCamera, bool paused) {
		locked = paused;

		if (!pressed) {
			pressed = true;
			pressPoint = screenPoint;
			Ray ray = gameCamera.ScreenPointToRay(screenPoint);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << Constants.LAYER_TOUCH)) {
				hitObject = hit.transform;
			}
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << Constants.LAYER_COLLECT)) {
				collectObject = hit.transform;
			}
		}

		tapDistance = pressPoint - screenPoint;
		getAngleCached = tapDistance.y;
		getAngle2Cached = -tapDistance.x;
	}

	public void Clear() {
		pressed = false;
		hitObject = null;
		collectObject = null;
		tapDistance = Vector3.zero;
		getAngleCached = 0f;
		getAngle2Cached = 0f;
	}

	public void Reset() {
		Clear();
		locked = false;
	}

	public bool isPressed() {
		return pressed;
	}

	public bool isLocked() {
		return locked;
	}

	public Transform GetHitObject() {
		return hitObject;
	}

	public Transform GetCollectObject() {
		return collectObject;
	}

	public Vector3 GetTapDistance() {
		return tapDistance;
	}
}
