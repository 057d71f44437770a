/*
 * Plays the named clip on this object's Animation component.
 */
using UnityEngine;

public class tapEffect : MonoBehaviour {
	public void playAnimClip(string anim){
		((Animation)GetComponent(typeof(Animation))).Play(anim);
	}


}
