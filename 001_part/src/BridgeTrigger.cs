/*
 * Fades the material toward endColor after a Player-tagged collider enters the trigger, then back
 * toward the start color.
 */
using System;
using UnityEngine;

[Serializable]
public class BridgeTrigger : MonoBehaviour
{
	public bool change = false;
	public Color startColor;
	public Color endColor;
	
	public void Start()
	{
		startColor = ((Renderer)GetComponent(typeof(Renderer))).material.color;
	}

	public void Update()
	{
		// Once endColor is reached exactly, the flag clears and the next frame lerps back toward
		// startColor.
		if (((Renderer)GetComponent(typeof(Renderer))).material.color == endColor)
			change = false;

		if (change == true)
		{
				((Renderer)GetComponent(typeof(Renderer))).material.color = Color.Lerp(((Renderer)GetComponent(typeof(Renderer))).material.color, endColor, Time.deltaTime*5.5f);
		}else{
				((Renderer)GetComponent(typeof(Renderer))).material.color = Color.Lerp(((Renderer)GetComponent(typeof(Renderer))).material.color, startColor, Time.deltaTime*5.5f);
		}	
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.transform.tag == "Player")
			change = true;
	}


}
