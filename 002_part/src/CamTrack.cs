using UnityEngine;
using System.Collections.Generic;

public class CamTrack : MonoBehaviour 
{
	public bool debugDrawPath = false;

    public Transform floor;

	public float radius = 88.0f;			// Radius of spiral circle
	public float arcLength = 6.219f;		// Length of arc distance between each spiral segment
	public float slope = 2.45f;				// Steepness of drop each segment
	public float speed = 0.015f;		// Speed at which the camera scene moves to the player


	private float theta;
    public Vector3 angBk;
	public List<Vector3> controlPath;
    private int length = 387;
    private float pathPosition;


	void Awake()
	{
		GeneratePath();
	}

	public void GeneratePath()
	{
		// The negative sign reverses the turn direction; each node advances 6.219 / 88 ≈ 0.0707
		// rad, about 4.05°.
		theta = (arcLength / radius) * -1;
        // One node per floor child, replacing the 387 default; with 387 nodes the spiral drops
        // 2.45 × 386 ≈ 946 units.
        length = floor.childCount;

		List<Vector3> nodes = new List<Vector3>();
		
		for( int i = 0; i < length; ++i)
		{
			Vector3 p = new Vector3( radius * Mathf.Cos( theta * i), // X
									slope * i * -1,   // Y
									radius * Mathf.Sin( theta * i));	// Z
		
			nodes.Add( p );
		}

        controlPath = new List<Vector3>(nodes); 
	}

    public List<Vector3> GetPath()
    {
        return controlPath;
    }

	void OnDrawGizmos()
	{
		if (this.debugDrawPath)
		{
            // Rebuilt on every gizmo draw so inspector edits show at once.
            GeneratePath();
            if (controlPath.Count > 0)
            {
                iTween.DrawPath(controlPath.ToArray(), Color.blue);
            }
		}
	}
}
