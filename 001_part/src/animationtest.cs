/*
 * Sets every animation state's speed to aniTime each frame, so edits apply while running; 0.5
 * plays at half speed.
 */
using UnityEngine;

public class animationtest : MonoBehaviour {
	public float aniTime = 0.5f;
	public Animation _animation;
	public void Start()
	{
		_animation = (Animation)GetComponent(typeof(Animation));
	}
	
	public void Update()
	{
		foreach (AnimationState state in _animation)
		{	
			state.speed = aniTime;
		}
	}
}
