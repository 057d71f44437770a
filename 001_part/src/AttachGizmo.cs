/*
 * Draws editor-only markers for objects while the game is not playing, choosing shapes by
 * substrings in the object's name or by its tag. Each check is independent, so a name holding both
 * "Player" and "Goal" gets both shapes.
 */
using UnityEngine;

public class AttachGizmo : MonoBehaviour {

	public void OnDrawGizmos(){
		if (!Application.isPlaying) {

			if (gameObject.name.IndexOf ("Player") != -1) {
				Gizmos.color = Color.red;
				// The sphere centre is raised by its own radius of .7, so the sphere's bottom sits
				// at the object's pivot.
				Gizmos.DrawSphere (new Vector3(this.transform.position.x,this.transform.position.y+.7f,this.transform.position.z),.7f);
			}

			if (gameObject.name.IndexOf ("Goal") != -1) {
				Gizmos.color = Color.blue;
				Gizmos.DrawWireSphere (new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z),1.2f);
			}

			if (gameObject.name.IndexOf ("MiniBot") != -1) {
				Gizmos.color = Color.blue;
				Gizmos.DrawCube (new Vector3(this.transform.position.x,this.transform.position.y+1,this.transform.position.z),new Vector3(1,1,1));
			}

			if (gameObject.name.IndexOf ("PowerCube") != -1) {
				Gizmos.color = Color.yellow;
				Gizmos.DrawCube (new Vector3(this.transform.position.x,this.transform.position.y+.35f,this.transform.position.z),new Vector3(.3f,.3f,.3f));

				Gizmos.color = Color.green;
				Gizmos.DrawWireCube (new Vector3(this.transform.position.x,this.transform.position.y+.35f,this.transform.position.z),new Vector3(.7f,.7f,.7f));
			}


			// A half-transparent red line runs one unit along the forward axis and ends in a small
			// cube, showing which way the object faces.
			if (gameObject.tag == "Portal") {
				Gizmos.color = new Color(1,0,0,.5f);
				Gizmos.DrawLine(transform.position,(transform.position+transform.forward));
				Gizmos.DrawCube(transform.position + transform.forward, new Vector3(.3f,.3f,.3f));
			}
		}
	}
}
