using UnityEngine;

/// <summary>
/// A bare singleton: the first instance found in Awake is kept as instance.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager instance;

	void Awake () {
		if (instance == null){
			instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	
	}
}
