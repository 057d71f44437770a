/*
 * Runs the opening splash when the title transition is the default one: the logo fades from black
 * to white, holds, fades back to black, then the title is shown while the logo fades to
 * transparent and is switched off. For any other transition the logo is hidden at once. Awake
 * starts the fade-in and Start starts the timed wait. Each later step is chained through iTween
 * completion callbacks, which call methods by name on this GameObject, and every step works on
 * splashLogoSprite.
 */
using UnityEngine;
using System.Collections;

public class MainSplash : MonoBehaviour
{
	public MainTitle mainTitle;
	public GameObject splashLogo;

	SpriteRenderer splashLogoSprite;

	float fadeInTime = 0.5f;
	float waitTime = 3f;
	float fadeOutTime = 0.5f;
	float fadeTime = 1f;

	void Awake()
	{
		// check width to adjust background stretching for widescreen devices
		float screenAspect = (float)Screen.width / Screen.height;
		float logoAspect = 1.7777778f;
		if( screenAspect > logoAspect )
		{
			// screen is wider than the background, we want to stretch
			float adjOffset = screenAspect - logoAspect;
			
			// For example, a 2560x1080 screen has an aspect of about 2.370, so roughly 0.593 is
			// added to the logo's x scale, while a 16:9 screen adds nothing.
			splashLogo.transform.localScale = splashLogo.transform.localScale + new Vector3(adjOffset,0f,0f);
		}
		else
		{
			// screen is not wider than background, so dont stretch
		}

		if( splashLogo )
		{
			splashLogoSprite = splashLogo.GetComponent<SpriteRenderer>();
		}

		if( Constants.titleTransition == Constants.TITLE_TRANSITION.DEFAULT )
		{
			// hide the matte, as splash will be shown first
			if( mainTitle )
			{
				mainTitle.HideTitle();
			}
			
			// show the splash
			if( splashLogo )
			{
				splashLogo.SetActive(true);
				FadeIn();
			}
			UnityEngine.Analytics.Analytics.CustomEvent( Constants.T_SCREEN_SPLASH );
		}
		else
		{
			// show the matte as the title and select screens will be used instead
			splashLogo.SetActive(false);
		}	
		SoundController.GetSoundController();
	}

	void Start()
	{
		if( Constants.titleTransition == Constants.TITLE_TRANSITION.DEFAULT )
		{
			StartWait();
		}
	}

	void StartWait()
	{
		StartCoroutine( WaitComplete() );
	}

	IEnumerator WaitComplete()
	{
		// The wait runs alongside the one-second fade-in started in Awake, so with waitTime 3 the
		// fully lit logo holds for about two seconds before fading out.
		yield return new WaitForSeconds( waitTime );
		FadeOut();
	}

	void FadeIn()
	{
		splashLogoSprite.color = Color.black;

		Hashtable fadeInHash = new Hashtable();
		fadeInHash.Add( "from", splashLogoSprite.color );
		fadeInHash.Add ( "to" , new Color(1,1,1,1) );
		fadeInHash.Add ( "time" , fadeTime );
		fadeInHash.Add ( "onupdate" , "OnFadeUpdate" );
		iTween.ValueTo( gameObject , fadeInHash );
	}

	void FadeOut()
	{
		Hashtable fadeOutHash = new Hashtable();
		fadeOutHash.Add ( "from" , splashLogoSprite.color );
		fadeOutHash.Add ( "to" , Color.black );
		fadeOutHash.Add ( "time" , fadeOutTime );
		fadeOutHash.Add ( "onupdate" , "OnFadeUpdate" );
		fadeOutHash.Add ( "oncomplete" , "OnFadeOutComplete" );
		iTween.ValueTo( gameObject , fadeOutHash );
	}

	void OnFadeOutComplete()
	{
		StartFade();
	}
	
	void StartFade()
	{
		// The title is activated before the logo turns transparent so it shows through as the logo
		// fades.
		mainTitle.ShowTitle();

		Hashtable fadeHash = new Hashtable();
		fadeHash.Add ( "from" , splashLogoSprite.color );
		fadeHash.Add ( "to" , new Color(0,0,0,0) );
		fadeHash.Add ( "time" , fadeTime );
		fadeHash.Add ( "onupdate" , "OnFadeUpdate" );
		fadeHash.Add ( "oncomplete" , "OnFadeComplete" );
		iTween.ValueTo( gameObject , fadeHash );
	}

	void OnFadeUpdate( Color color )
	{
		splashLogoSprite.color = color;
	}

	void OnFadeComplete()
	{
		splashLogo.SetActive(false);
	}
}
