/*
 * Drives the title menu scene by snapping or flying one camera between four target transforms and
 * recording where it is in currentCamLoc. Awake and Start choose the entry point from
 * Constants.titleTransition. On the default path nothing moves until ShowTitle flies from the
 * start target to the title target, and other transitions open directly on a screen behind a
 * full-screen fade. Update only listens for a tap while the camera rests at the title target, and
 * camMoveActive, set by CamMove and cleared by the rotate tween's callback, blocks input during
 * flights.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using DG.Tweening;

public class MainTitle : MonoBehaviour
{
	//----------- Public variables -----------
	public const int CAM_START = 0;
	public const int CAM_TITLE = 1;
	public const int CAM_STAGE_SELECT = 2;
	public const int CAM_CREDITS = 3;

	public GameObject titleBG;
	public GameObject mainTitleCamera;

	public GameObject CamTargetStart;
	public GameObject CamTargetTitle;
	public GameObject CamTargetStageSelect;
	public GameObject CamTargetCredits;

	//----------- Private variables ----------
	private int currentCamLoc = -1;

	private float camMoveStart = 3f;
	private float camMoveTime = 2f;
	private bool camMoveActive = false;

	//-------- Public gameobject links -------
	//messy I know... feel free to program this in a better way.
	//reason of the messiness is because of the deadline. 

	//the screen/menu objects
	public ScreenTitle screenTitle;
	public ScreenLevelSelect screenLevelSelect;
	public ScreenCredits screenCredits;

	[System.Serializable]
	private class FadeEvent : UnityEvent {}
	[SerializeField] private FadeEvent OnFadeInCompleteEvent = new FadeEvent();
	[SerializeField] private FadeEvent OnFadeOutCompleteEvent = new FadeEvent();

	public SpriteRenderer fadeSprite;

	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		SoundController.GetSoundController();

		DG.Tweening.DOTween.Init();

		GameProgress.LoadGameData();

		// On non-default transitions the screen starts black and lifts over two seconds; otherwise
		// the fade sprite is cleared because the splash handles the intro.
		if( Constants.titleTransition != Constants.TITLE_TRANSITION.DEFAULT )
		{
			FadeOutInstant();
			FadeIn(2f);
		}
		else
		{
			fadeSprite.color = Color.clear;
		}
	}

	void Start()
	{
		if( Constants.titleTransition == Constants.TITLE_TRANSITION.TITLE )
		{
			ShowTitle();
		}
		else if( Constants.titleTransition == Constants.TITLE_TRANSITION.STAGE_SELECT )
		{
			CamSetPosition(MainTitle.CAM_STAGE_SELECT);
			SoundController.instance.PlayMusic( "title" );

			UnityEngine.Analytics.Analytics.CustomEvent( Constants.T_SCREEN_LEVELSELECT );
		}
		else if( Constants.titleTransition == Constants.TITLE_TRANSITION.CREDITS )
		{
			CamSetPosition(MainTitle.CAM_CREDITS);
			SoundController.instance.PlayMusic( "title" );

			UnityEngine.Analytics.Analytics.CustomEvent( Constants.T_SCREEN_CREDITS );
		}

		screenTitle.Show();
	}

	void Update()
	{
		// currentCamLoc starts at -1, which matches no case, so nothing happens here until a
		// position or move is set.
		switch(currentCamLoc)
		{
		case MainTitle.CAM_START:
			break;
		case MainTitle.CAM_TITLE:
			// Taps are ignored while a camera tween runs; after ShowTitle the three-second flight
			// must finish before a touch can advance.
			if( !camMoveActive )
			{
				TitleScreenInteractCheck();
			}
			break;
		case MainTitle.CAM_STAGE_SELECT:
			break;
		case MainTitle.CAM_CREDITS:
			break;
		}
	}

	public void HideTitle()
	{
		titleBG.SetActive(false);
		gameObject.SetActive(false);
	}

	public void ShowTitle()
	{
		titleBG.SetActive(true);
		gameObject.SetActive(true);

		// Snapping to the start target first makes the flight begin from the same place each time,
		// lasting camMoveStart (3 seconds) rather than the default 2.
		CamSetPosition(MainTitle.CAM_START);
		CamMove (MainTitle.CAM_TITLE, camMoveStart);

		SoundController.instance.PlayMusic( "title" );
		
		UnityEngine.Analytics.Analytics.CustomEvent( Constants.T_SCREEN_TITLE );
	}

	public void FadeInInstant()
	{
		fadeSprite.color = Color.clear;
		fadeSprite.gameObject.SetActive( false );
	}

	public void FadeIn( float time = 2f )
	{
		fadeSprite.DOColor( Color.clear, time ).OnComplete( OnFadeInComplete );
	}

	void OnFadeInComplete()
	{
		fadeSprite.gameObject.SetActive( false );
		
		if( OnFadeInCompleteEvent != null )
		{
			OnFadeInCompleteEvent.Invoke();
		}
	}

	public void FadeOutInstant()
	{
		fadeSprite.color = Color.black;
		fadeSprite.gameObject.SetActive( true );
	}

	public void FadeOut( float time = 0.3f )
	{
		fadeSprite.gameObject.SetActive( true );
		// The fade to black starts after a half-second delay, so with the default time the screen
		// is fully black about 0.8 seconds after the call.
		fadeSprite.DOColor( Color.black, time ).SetDelay( 0.5f ).OnComplete( OnFadeOutComplete );
	}

	void OnFadeOutComplete()
	{
		if( OnFadeOutCompleteEvent != null )
		{
			OnFadeOutCompleteEvent.Invoke();
		}
	}

	public void DebugCamMoveTitle()
	{
		CamMove(MainTitle.CAM_TITLE);
	}

	public void DebugCamMoveStageSelect()
	{
		CamMove(MainTitle.CAM_STAGE_SELECT);
	}

	public void CamSetPosition( int loc )
	{
		bool doSet = false;

		Vector3 setPos = Vector3.zero;
		Vector3 setEul = Vector3.zero;

		switch(loc)
		{
		case MainTitle.CAM_START:
			setPos = new Vector3(CamTargetStart.transform.position.x, CamTargetStart.transform.position.y, CamTargetStart.transform.position.z);
			setEul = new Vector3(CamTargetStart.transform.eulerAngles.x, CamTargetStart.transform.eulerAngles.y, CamTargetStart.transform.eulerAngles.z);
			doSet = true;
			break;
		// Any unknown value falls through to the title target, yet currentCamLoc still takes the
		// passed value; loc 7 places the camera at the title view but Update matches no case, so
		// taps are not read.
		default:
		case MainTitle.CAM_TITLE:
			setPos = new Vector3(CamTargetTitle.transform.position.x, CamTargetTitle.transform.position.y, CamTargetTitle.transform.position.z);
			setEul = new Vector3(CamTargetTitle.transform.eulerAngles.x, CamTargetTitle.transform.eulerAngles.y, CamTargetTitle.transform.eulerAngles.z);
			doSet = true;
			break;
		case MainTitle.CAM_STAGE_SELECT:
			setPos = new Vector3(CamTargetStageSelect.transform.position.x, CamTargetStageSelect.transform.position.y, CamTargetStageSelect.transform.position.z);
			setEul = new Vector3(CamTargetStageSelect.transform.eulerAngles.x, CamTargetStageSelect.transform.eulerAngles.y, CamTargetStageSelect.transform.eulerAngles.z);
			doSet = true;
			break;
		case MainTitle.CAM_CREDITS:
			setPos = new Vector3(CamTargetCredits.transform.position.x, CamTargetCredits.transform.position.y, CamTargetCredits.transform.position.z);
			setEul = new Vector3(CamTargetCredits.transform.eulerAngles.x, CamTargetCredits.transform.eulerAngles.y, CamTargetCredits.transform.eulerAngles.z);
			doSet = true;
			break;
		}

		if( doSet )
		{
			currentCamLoc = loc;

			mainTitleCamera.transform.position = setPos;
			mainTitleCamera.transform.eulerAngles = setEul;
		}
	}

	public void CamMove( int loc, float moveTime = -1f)
	{
		bool doMove = false;

		// Any negative time, including the default -1, means the standard two-second move.
		if( moveTime < 0 ) moveTime = camMoveTime;

		Transform target;

		switch(loc)
		{
		// There is no CAM_START case, so moving to 0 flies to the title target while currentCamLoc
		// becomes 0, which leaves tap checking off.
		default:
		case MainTitle.CAM_TITLE:
			target = CamTargetTitle.transform;
			doMove = true;
			break;
		case MainTitle.CAM_STAGE_SELECT:
			target = CamTargetStageSelect.transform;
			doMove = true;
			break;
		case MainTitle.CAM_CREDITS:
			target = CamTargetCredits.transform;
			doMove = true;
			break;
		}

		if( doMove )
		{
			currentCamLoc = loc;
			camMoveActive = true;

			Hashtable moveHash = new Hashtable();
			moveHash.Add("position", target);
			moveHash.Add("rotation", target);
			moveHash.Add ( "time" , moveTime );
			moveHash.Add ( "easetype" , iTween.EaseType.easeInOutQuad );
			iTween.MoveTo( mainTitleCamera, moveHash );
			// The completion keys are added after the move tween is started, so the rotate tween
			// is the one set to call OnCamMoveComplete on this object and clear camMoveActive.
			moveHash.Add ( "oncomplete" , "OnCamMoveComplete" );
			moveHash.Add ( "oncompletetarget" , gameObject );
			iTween.RotateTo( mainTitleCamera, moveHash );
		}
	}

	void OnCamMoveComplete()
	{
		camMoveActive = false;
	}

	private void TitleScreenInteractCheck()
	{
		// A held mouse button or any touch counts, and because SelectTitleStart sets currentCamLoc
		// to stage select, the check stops after one trigger.
		if( Input.GetMouseButton(0) || Input.touchCount > 0 )
		{
			SelectTitleStart();
		}
	}

	//-------- Selection functions -------
	public void SelectTitleStart()
	{
		CamMove (MainTitle.CAM_STAGE_SELECT);
		SoundController.instance.PlaySound("mouseClick", 1.0f, 1);

		UnityEngine.Analytics.Analytics.CustomEvent( Constants.T_SCREEN_LEVELSELECT );
	}

	public void SelectCredits()
	{
		CamMove(MainTitle.CAM_CREDITS);
		screenCredits.Show();
		
		UnityEngine.Analytics.Analytics.CustomEvent( Constants.T_SCREEN_CREDITS );
	}

	public void SelectStage()
	{
	}

	public void StartGame()
	{
	}
}
