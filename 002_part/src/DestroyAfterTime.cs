/*
 * Counts life down by frame time and destroys its GameObject once it reaches zero.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
	public float life = 1.0f;


	void Update () {
		life -= Time.deltaTime;
		if (life <= 0){
			Destroy(this.gameObject);
		}
	}

}
