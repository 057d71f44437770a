using UnityEngine;

/// <summary>
/// Bobs the item between MidPoint - bottom and MidPoint + top and spins it.
/// </summary>
public class PickUpItemEffect : MonoBehaviour {

	private float MidPoint;//Starter Height
	public float RotSpeed;//Rotation Speed
	public float BobSpeed;//Bobbing Up and Down Speed
	public float top;//How high it bobs up
	public float bottom;//How low it bobs down
	private bool isPlaying;
	private float oldHeight;
	/// <summary>
	/// Defaults the inspector can override; RotSpeed is overwritten in Start anyway.
	/// </summary>
	public PickUpItemEffect()
	{
		RotSpeed = 20;
		BobSpeed = .16f;
		top = .5f;
		bottom = .3f;
	}
	
	// Use this for initialization
	public void Start () {

		// oldHeight keeps the spawn height so the gizmo range stays fixed in play mode.
		oldHeight = transform.position.y;
		isPlaying = true;
		MidPoint = this.transform.position.y;
		RotSpeed = Random.Range(15, 30);
		// Random start height keeps items out of step, e.g. y=2 with defaults gives 1.7 to 2.5.
		transform.position = new Vector3(transform.position.x, Random.Range(MidPoint - bottom, MidPoint + top), transform.position.z);
		this.transform.Rotate (Time.deltaTime * Random.Range (25, 35), 0, Random.Range (25, 35));
	}
	
	// Update is called once per frame
	public void Update () {

		// Direction flips only after the item leaves the range while still heading out, so it
		// overshoots by up to one frame's step and then turns back.
		if ((this.transform.position.y > MidPoint + top && BobSpeed > 0) || (this.transform.position.y < MidPoint - bottom && BobSpeed < 0))
			BobSpeed *= -1;
		
		this.transform.position = new Vector3(transform.position.x, this.transform.position.y + (BobSpeed * Time.deltaTime), transform.position.z);
		
		this.transform.Rotate (new Vector3 (1, 0, 2) * RotSpeed * Time.deltaTime);
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// In play mode the range is drawn around the spawn height; in the editor, around the
		// current height.
		if (isPlaying)
			Gizmos.DrawLine (new Vector3(transform.position.x, oldHeight - bottom, transform.position.z), new Vector3(transform.position.x, oldHeight + top, transform.position.z));
		else
			Gizmos.DrawLine (new Vector3(transform.position.x, transform.position.y - bottom, transform.position.z), new Vector3(transform.position.x, transform.position.y + top, transform.position.z));
	}
}
