/*
 * Start gathers the direct children into segments and each one's local z into zSv, in child order;
 * getSlope returns slope.
 */
using UnityEngine;

public class slopefix : MonoBehaviour {
	
	public Transform[] segments; 
	public float slope;
	public float radius = 90;
	private float[] zSv;
	public float zAd;
	public Transform rotMain;
	
	public void Start()
	{
	
		UnityScript.Lang.Array segm 	= 	new UnityScript.Lang.Array(0);
		UnityScript.Lang.Array zSvTemp 	= 	new UnityScript.Lang.Array(0);
		int i=0;
		foreach(Transform tr in transform){
			segm.Add(tr);
			zSvTemp.Add(tr.localPosition.z);
			// slope becomes the world y of the second child; with fewer children it keeps its
			// inspector value.
			if(i==1){
			slope=tr.position.y;
			}
			i+=1;
		}
		segments=((Transform[])segm.ToBuiltin(typeof(Transform)));
		zSv		=((float[])zSvTemp.ToBuiltin(typeof(float)));
		
	}

	public void Update()
	{
	}
	
	public float getSlope()
	{
	return slope;
	}
}
