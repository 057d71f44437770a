/*
 * Rotates an object about z by an offset from a saved base angle, restores the start angle on
 * restart, and flashes child renderers red before fading them to white. SetData with active > 0
 * applies the offset; otherwise it rebases Zangle to the current z.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[Serializable]
public class BladeRotation : MonoBehaviour
{
	private float angle;
	private float prevAngle;
	private float Zangle;
	private float startZAngle;
	private bool saved;

	public void Start()
	{
		
		startZAngle = transform.eulerAngles.z;
		Zangle =startZAngle;
	}

	public void SetData(float angle, int active)
	{
		if (active > 0)
		{
			Vector3 eulerAngles = transform.eulerAngles;
			// With Zangle 30 and angle 15 the z angle becomes 45; angles do not add up across
			// calls.
			eulerAngles.z = Zangle+angle;
			transform.eulerAngles = eulerAngles;
		}else{
			Zangle=transform.eulerAngles.z;
		}

	}

	public void restart()
	{
		Vector3 eulerAngles = transform.eulerAngles;
		eulerAngles.z = startZAngle;
		transform.eulerAngles = eulerAngles;

		Zangle=startZAngle;
	}

	public IEnumerator Disable()
	{
		float updateTime = 25f;
		// The lerp factor is taken once from the first frame's time.
		float boxLerpTime = Time.deltaTime * updateTime;
		Component[] blades = transform.GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer bladeRenderer in blades)
		{
			bladeRenderer.material.color = Color.red;
		}
		foreach (Renderer bladeRenderer in blades)
		{
			// Renderers fade one after another, not together.
			while (bladeRenderer.material.color != Color.white)
			{
				bladeRenderer.material.color = Color.Lerp(bladeRenderer.material.color, Color.white, boxLerpTime);
				yield return 0;
			}
		}
		yield return 0;
	}

}
