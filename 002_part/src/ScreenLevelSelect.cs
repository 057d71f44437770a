using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The stage select screen, holding the LevelSelectButtons. A button calls SelectStage with itself.
/// </summary>
public class ScreenLevelSelect : MonoBehaviour
{
	public MainTitle mainTitle;

	// MainTitle.FadeOut waits 0.5 s and then fades for this long; the stage loads just after.
	float fadeTime = 0.3f;
	float loadDelay = 0.9f;

	GameStageLoader gameStageLoader;

	void Awake()
	{
		gameStageLoader = gameObject.AddComponent<GameStageLoader>();
	}

	public void SelectStage( LevelSelectButton button )
	{
		// A locked stage does nothing.
		if( button.levelNumber > GameProgress.GetLevelProgress() )
		{
			return;
		}

		button.Select();
		SoundController.instance.PlaySound("mouseClick", 1.0f, 1);

		Dictionary<string, object> data = new Dictionary<string, object>{
			{"level", button.levelNumber}
		};
		UnityEngine.Analytics.Analytics.CustomEvent( Constants.T_SELECT_STAGE, data );

		int stage = button.levelNumber;
		mainTitle.FadeOut( fadeTime );
		DOVirtual.DelayedCall( loadDelay, () => {
			gameStageLoader.LoadStage( stage );
		});
	}
}
