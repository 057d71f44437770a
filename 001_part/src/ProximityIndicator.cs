/*
 * Keeps this object at the player's height and tracks its nearest bridge marker. Start appends
 * every direct child of Blade named "BridgeMarker" to BridgeCollection. Each Update matches the
 * player's y, stores the nearest index in BridgeMarker and draws a red debug line to that marker.
 * getDirection uses that stored index.
 */
using UnityEngine;
using System.Collections;

public class ProximityIndicator : MonoBehaviour {
	public Transform player;
	public GameObject Blade;
	public Transform[] BridgeCollection;
	public int BridgeMarker = -1;
	private string lbltext = string.Empty;
	public float aniTime = 1;

	public void Start()
	{
		collectBridgeMarkers();
	}

	public void Update()
	{
		// While player is unassigned, it is looked up each frame by the object name "Sherman".
		if(player == null)//Removes Null Refs
			player = GameObject.Find("Sherman").transform;
		transform.position = new Vector3 (transform.position.x, player.position.y, transform.position.z);
		BridgeMarker = getNearest();
		Debug.DrawLine (transform.position, BridgeCollection[BridgeMarker].position, Color.red);
	}
	
	public void collectBridgeMarkers()
	{
		// Markers set in the inspector stay first; found children are added after them.
		UnityScript.Lang.Array BridgeArray=new UnityScript.Lang.Array((System.Collections.IEnumerable)this.BridgeCollection);
		foreach (Transform tr in this.Blade.transform)
		{
			if (tr.name == "BridgeMarker")
			{
				BridgeArray.Add (tr);
			}
		}
		this.BridgeCollection = ((Transform[])(BridgeArray.ToBuiltin(typeof(Transform))));
	}

	public float getDirection()
	{
		float direction = 0f;
		
		// directionA is the level vector to the marker; directionB is the true one, so their angle
		// is the elevation.
		Vector3 directionA = new Vector3 (this.BridgeCollection[this.BridgeMarker].position.x, this.transform.position.y, this.BridgeCollection[this.BridgeMarker].position.z) - this.transform.position;
		Vector3 directionB = new Vector3 (this.BridgeCollection[this.BridgeMarker].position.x, this.BridgeCollection[this.BridgeMarker].position.y, this.BridgeCollection[this.BridgeMarker].position.z) - this.transform.position;
		direction = Vector3.Angle(directionA,directionB);
		
		// A marker above gives a negative angle: 1 up and 1 across yields -45.
		if (directionB.y > directionA.y)
			direction *= -1;
		
		return direction;
	}
	
	public int getNearest()
	{
		int val = 0;
		// Ties keep the lower index, since only strictly shorter distances replace it.
		float nearest = Vector3.Distance (this.transform.position, this.BridgeCollection [0].position);
		for (int i =1;i < this.BridgeCollection.Length; i++)
		{
			float testDist = Vector3.Distance(this.transform.position, this.BridgeCollection[i].position);
			
			if (testDist < nearest)
			{
				val = i;
				nearest = testDist;
			}
		}
		return val;
		
	}
	/// <summary>
	/// Returns the same index as getNearest, recomputing the best distance on each comparison.
	/// </summary>
	public int getClosest()
	{
		int val = 0;
		
		for (int i =1;i < this.BridgeCollection.Length; i++)
			if (Vector3.Distance(this.transform.position, this.BridgeCollection[i].position) < Vector3.Distance(this.transform.position, this.BridgeCollection[val].position))
				val = i;
		return val;
	}

}
