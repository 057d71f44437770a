using System;
using UnityEngine;

[Serializable]
public class antMv : MonoBehaviour
{

	private float sv;

	public void Start()
	{
		// Stores a quaternion component, not an angle in degrees.
		sv = base.transform.localRotation.y;
	}

		public void Update()
	{
		transform.localRotation=Quaternion.EulerAngles(transform.localRotation.x,transform.localRotation.y,Mathf.Cos(sv+(sv*Time.deltaTime)));
	}

}
