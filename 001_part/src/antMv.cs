/*
 * Each frame keeps the local x and y Euler angles and sets z from a cosine of the saved quaternion
 * y component.
 */
using System;
using UnityEngine;

[Serializable]
public class antMv : MonoBehaviour
{

	private float sv;

	public void Start()
	{
		sv = transform.localRotation.y;
	}

		public void Update()
	{
		transform.localRotation=Quaternion.EulerAngles(transform.localEulerAngles.x*Mathf.Deg2Rad,transform.localEulerAngles.y*Mathf.Deg2Rad,Mathf.Cos(sv+(sv*Time.deltaTime)));
	}

}
