/*
 * Fades the credits backdrop and star sprites in and out with DOTween while MainTitle moves the
 * camera, starting both fully transparent.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenCredits : MonoBehaviour
{
	// order here must match prefab order
	public MainTitle mainTitle;
	public SpriteRenderer backdropRenderer;
	public SpriteRenderer starRenderer;

	float colorTransitionDelayHide = 0f;
	float colorTransitionTime = 1f;
	float colorTransitionDelay = 1.5f;

	Color colorShow = Color.white;
	Color colorHide = new Color(1,1,1,0);

	void Awake()
	{
		backdropRenderer.color = colorHide;
		starRenderer.color = colorHide;
	}

	void Start()
	{
	}

	public void SelectBack()
	{
		// Without a MainTitle link the back action does nothing at all, not even the sound.
		if( mainTitle )
		{
			// go back to the stage select screen
			mainTitle.CamMove(MainTitle.CAM_STAGE_SELECT);
			
			Hide();
			
			SoundController.instance.PlaySound("mouseClick", 1.0f, 1);
		}
	}

	public void Show()
	{
		ShowBackdrop();
	}

	public void Hide()
	{
		HideBackdrop();
	}

	void ShowBackdrop()
	{
		// With a 1.5-second delay and a 1-second tween, the sprites reach full white 2.5 seconds
		// after Show, just after MainTitle's default two-second camera move ends.
		backdropRenderer.DOColor(colorShow, colorTransitionTime).SetDelay(colorTransitionDelay);
		starRenderer.DOColor(colorShow, colorTransitionTime).SetDelay(colorTransitionDelay);
	}

	void HideBackdrop()
	{
		backdropRenderer.DOColor(colorHide, colorTransitionTime).SetDelay(colorTransitionDelayHide);
		starRenderer.DOColor(colorHide, colorTransitionTime).SetDelay(colorTransitionDelayHide);
	}
}
