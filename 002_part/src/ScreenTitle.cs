using UnityEngine;

/// <summary>
/// The title screen's menu.
/// </summary>
public class ScreenTitle : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}
}
