/*
 * Controls the pre-stage overlay: a level label, a black fade driven through FadeSprite, and four
 * countdown labels, of which SetCountdown shows one at a time. Show resets and lifts the fade and
 * reads the stage number from MainGame. ShowBlack leaves only the black cover up, and
 * CountdownComplete hands control back to GameScreens.
 */
using UnityEngine;
using System.Collections;

public class ScreenGameCountdown : MonoBehaviour
{
	// match order to prefab order
	public GameObject stageNumber;
	public TMPro.TextMeshPro stageNumberTMP;
	public GameObject countdown1;
	TMPro.TextMeshPro countdown1TMP;
	public GameObject countdown2;
	TMPro.TextMeshPro countdown2TMP;
	public GameObject countdown3;
	TMPro.TextMeshPro countdown3TMP;
	public GameObject countdownGo;
	TMPro.TextMeshPro countdownGoTMP;
	public FadeSprite blackFade;
	
	int currentStage;

	void Awake()
	{
		countdown1TMP = countdown1.GetComponent<TMPro.TextMeshPro>();
		countdown2TMP = countdown2.GetComponent<TMPro.TextMeshPro>();
		countdown3TMP = countdown3.GetComponent<TMPro.TextMeshPro>();
		countdownGoTMP = countdownGo.GetComponent<TMPro.TextMeshPro>();
	}

	// Use this for initialization
	void Start ()
	{
	}

	public void Show()
	{
		stageNumber.SetActive(true);
		gameObject.SetActive(true);

		blackFade.Reset();
		blackFade.FadeIn();

		UpdateStageNum();
	}

	public void Hide()
	{
		stageNumber.SetActive(false);
		countdown1.SetActive(false);
		countdown2.SetActive(false);
		countdown3.SetActive(false);
		countdownGo.SetActive(false);
		blackFade.gameObject.SetActive(false);
	}

	IEnumerator HideDelay( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Every label is hidden and the fade object is activated and reset, leaving only the black
	/// cover; FadeIn or FadeOut then animate it.
	/// </summary>
	public void ShowBlack()
	{
		gameObject.SetActive(true);
		stageNumber.SetActive(false);
		countdown1.SetActive(false);
		countdown2.SetActive(false);
		countdown3.SetActive(false);
		countdownGo.SetActive(false);

		blackFade.gameObject.SetActive(true);
		blackFade.Reset();
	}

	public void FadeIn()
	{
		blackFade.FadeIn();
	}

	public void FadeOut()
	{
		blackFade.FadeOut();
	}

	void UpdateStageNum()
	{
		currentStage = MainGame.instance.GetStageNum();
		// D2 pads to at least two digits: stage 5 gives LEVEL 05, stage 12 gives LEVEL 12, stage
		// 123 gives LEVEL 123.
		stageNumberTMP.text = "LEVEL " + currentStage.ToString( "D2" );
	}

	public void SetCountdown( int num )
	{
		// 0 shows GO and 1 to 3 show that digit while hiding the rest; any other number leaves the
		// labels as they were.
		switch(num)
		{
		case 0:
			countdownGo.SetActive(true);
			
			countdown1.SetActive(false);
			countdown2.SetActive(false);
			countdown3.SetActive(false);
			break;
		case 1:
			countdownGo.SetActive(false);
			
			countdown1.SetActive(true);
			countdown2.SetActive(false);
			countdown3.SetActive(false);
			break;
		case 2:
			countdownGo.SetActive(false);
			
			countdown1.SetActive(false);
			countdown2.SetActive(true);
			countdown3.SetActive(false);
			break;
		case 3:
			countdownGo.SetActive(false);
			
			countdown1.SetActive(false);
			countdown2.SetActive(false);
			countdown3.SetActive(true);
			break;
		}
	}

	public void CountdownComplete()
	{
		GameScreens.instance.CountdownComplete();
	}
}
