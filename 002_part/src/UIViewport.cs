/*
 * On each late update, maps two corner transforms through the source camera into a normalized
 * viewport rect for this camera and scales its orthographic size to the rect's height, disabling
 * the camera while the top-left marker is inactive.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a child of a scrollable panel will SetRect the corresponding camera's viewport.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
    public float fullSize = 1f;
	
	Camera mCam;

	void Start()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			if(topLeft.gameObject.activeInHierarchy)
			{
				Vector3 topLeftScreen = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 bottomRightScreen = sourceCamera.WorldToScreenPoint(bottomRight.position);
	
				// Screen y grows upward, so the bottom-right corner gives the rect's y origin and
				// the height is top minus bottom; dividing by the screen size yields viewport
				// units from 0 to 1.
				Rect rect = new Rect(topLeftScreen.x / Screen.width, bottomRightScreen.y / Screen.height,
					(bottomRightScreen.x - topLeftScreen.x) / Screen.width, (topLeftScreen.y - bottomRightScreen.y) / Screen.height);
				float orthoSize = fullSize * rect.height;
	
				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != orthoSize) mCam.orthographicSize = orthoSize;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
