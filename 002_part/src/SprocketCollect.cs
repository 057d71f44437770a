/*
 * Destroys its own object once the life countdown, in seconds, reaches zero.
 */
using UnityEngine;

public class SprocketCollect : MonoBehaviour {

	public float life = 1f;

	void Update () {

		life -= Time.deltaTime;
		if(life <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
