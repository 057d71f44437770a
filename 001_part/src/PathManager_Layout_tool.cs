/*
 * Previews a descending spiral path in the gizmo pass when isShowing is set; setPathPreview
 * overwrites all settings in one call. Clockwise reverses the turning direction.
 */
using UnityEngine;
using UnityScript.Lang;

public class PathManager_Layout_tool : MonoBehaviour {

	public Vector3[] floorPosArray;
	public bool isShowing;
	public bool isClockwise;
	public float radius = 30;
	public float arcLen = 6.2190f;
	public float theta = 5;
	public float slope = .45f;
	public int stepCnt = 129; 
	private int stepDirection=1;




	public void setPathPreview(float radius, float arcLen, float slope, int stepCnt, bool isClockwise,bool isShowing)
	{
		this.radius=radius;
		this.arcLen=arcLen;
		this.slope=slope;
		this.stepCnt=stepCnt;
		this.isClockwise=isClockwise;
		this.isShowing=isShowing;
	}


	public void OnDrawGizmos()
	{
		if (isShowing)
		{
			// theta is radians per step from arc length over radius: 6.219/30 is about 0.207,
			// replacing the field each draw.
			theta = arcLen / radius;
			if (isClockwise)
				stepDirection=-1;
			else
				stepDirection=1;
			Array TmpArr=new Array(0);
			for (int i=0;i < stepCnt; i++)
			{
				// Point i sits on the circle at angle theta·i and drops slope per step; at i=2
				// with defaults y is -0.9.
				Vector3 TmpPos = new Vector3(radius*Mathf.Cos(stepDirection*theta*i),slope*-i,radius*Mathf.Sin(stepDirection*theta*i));
				TmpArr.Add (TmpPos);
			}
			floorPosArray= (Vector3[])TmpArr.ToBuiltin(typeof(Vector3));
			iTween.DrawPath(floorPosArray,Color.red);
		}

	}

}
