/*
 * Holds a TouchInfo reference, hands it out through GetTouchInfo, and clears it when ActivatePress
 * runs.
 */
using UnityEngine;

public class GameControl : MonoBehaviour {
	public TouchInfo touchInfo;


	void Awake () {}
	
	// Use this for initialization
	void Start () {
	
	}
		
	public void ActivatePress () {
		touchInfo.Clear();
	}

	public TouchInfo GetTouchInfo(){
		return touchInfo;
	}
}
