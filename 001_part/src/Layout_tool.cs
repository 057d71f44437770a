/*
 * Moves a camera object with two-finger touch and shows a mode label and a Rotate toggle. The
 * first touch either drags the object vertically or, when rotating, aims it at the point under the
 * touch.
 */
using UnityEngine;

public class Layout_tool : MonoBehaviour {

	string mode="null";
	private float cameraY;
	private float cameraZ;
	private float upSpeed = .005f,rotSpeed = .2f;
	public Transform world;
	private bool isRotating=false;
	private Vector3 tmpEurler;

	public void Start()
	{

	}

	public void Update()
	{
		// One or three touches change nothing.
		if(Input.touchCount > 0)
		{
			if(Input.touchCount == 2)
			{
				mode="Activated";
				Touch touch1 = Input.GetTouch(0);
				if(!isRotating)
					transform.Translate(0,-touch1.deltaPosition.y*upSpeed,0);
				else
					transform.LookAt(((Camera)GetComponent(typeof(Camera))).ScreenToWorldPoint(new Vector3(touch1.position.x,touch1.position.y,5)));
			}
		}else{
			mode="Null";
			// With no touches it faces the vertical axis at its own height.
			transform.LookAt(new Vector3(0,transform.position.y,0));
		}

	}

	public void OnGUI()
	{
		GUI.Label(new Rect(0,0,150,50),"Camera Mode: "+mode);

		if(GUI.Button(new Rect(0,50,Screen.width*.1f,Screen.height*.1f),"Rotate"))
		{
			if(isRotating)
				isRotating=false;
			else
				isRotating=true;
		}
	}
}
