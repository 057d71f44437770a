/*
 * Shows a tap marker that eases toward the latest tap position and fades and scales in or out, and
 * plays a damage flash animation. ShowTapSpot and HideTapSpot flip showingTapSpot and run named
 * iTween tweens for scale and colour, and Update glides the marker while it is shown.
 */
using UnityEngine;
using System.Collections;

public class ScreenGameFX : MonoBehaviour
{
	//match with prefab order for these gameobjects
	public GameObject tapSpot;
	public GameObject tapTrail;
	public UISprite tapSpotArt;
	public UISprite flashSprite;
	public Animation flashSpriteAni;
	

	bool showingTapSpot = false;
	Vector3 tapTargetPosition;
	string tweenName = "tweenScreenGameFX";
	float tweenTimeShow = 0.1f;
	float tweenTimeHide = 0.3f;
	Vector3 scaleOff = new Vector3(1.5f, 1.5f, 1.5f);
	Vector3 scaleOn = new Vector3(1.0f, 1.0f, 1.0f);
	Color colorOff = new Color(1,1,1,0);
	Color colorOn = new Color(1,1,1,1);

	public string flashSpriteAniName = "GameFlashDamage";

	void Awake()
	{
		showingTapSpot = false;
		// With showingTapSpot false this runs Hide, so the marker fades out and is deactivated
		// after 0.3 seconds.
		SetTap();

		tapTargetPosition = tapSpot.transform.localPosition;

		flashSprite.enabled = false;
	}

	// Use this for initialization
	void Start () 
	{	
	}

	void Update()
	{
		if( showingTapSpot )
		{
			// Each frame the marker covers 80% of the remaining gap, so 10 units away becomes 2,
			// then 0.4, and the glide speed depends on frame rate.
			Vector3 newPos = Vector3.Lerp( tapSpot.transform.localPosition, tapTargetPosition, 0.8f );
			tapSpot.transform.localPosition = newPos;
		}
	}

	void Show()
	{
		tapSpot.SetActive( true );

		// Stopping the named tween first lets a show cut off a running hide instead of both
		// scaling the marker at once.
		iTween.StopByName(tweenName + "scale");
		
		Hashtable showHash = new Hashtable();
		showHash.Add("name", tweenName + "scale");
		showHash.Add("time", tweenTimeShow);
		showHash.Add("scale", scaleOn);
		showHash.Add("easetype", iTween.EaseType.easeOutQuad);
		showHash.Add ( "oncompletetarget" , gameObject );
		showHash.Add ( "oncomplete" , "OnShowComplete" );

		iTween.ScaleTo(tapSpot, showHash);
		SetToColor( colorOn, tweenTimeShow );
		flashSprite.enabled = false;
	}

	void OnShowComplete()
	{
	}

	void Hide()
	{
		iTween.StopByName(tweenName + "scale");
		
		Hashtable hideHash = new Hashtable();
		hideHash.Add("name", tweenName + "scale");
		hideHash.Add("time", tweenTimeHide);
		hideHash.Add("scale", scaleOff);
		hideHash.Add("easetype", iTween.EaseType.easeInOutQuad);
		hideHash.Add ( "oncompletetarget" , gameObject );
		hideHash.Add ( "oncomplete" , "OnHideComplete" );

		iTween.ScaleTo(tapSpot, hideHash);
		SetToColor( colorOff, tweenTimeHide );
	}

	void OnHideComplete()
	{
		tapSpot.SetActive( false );
	}

	void SetToColor( Color _targetColor, float time )
	{
		iTween.StopByName(tweenName + "color");
		
		// Starting from the current colour keeps an interrupted fade from jumping back to full or
		// zero alpha.
		Color startColor = tapSpotArt.color;
		
		Hashtable colorHash = new Hashtable();
		colorHash.Add("name", tweenName + "color");
		colorHash.Add("from", startColor );
		colorHash.Add("to", _targetColor);
		colorHash.Add("time", time);
		colorHash.Add("onupdate", "OnColorUpdate");
		
		iTween.ValueTo(gameObject, colorHash);
	}

	void OnColorUpdate( Color value )
	{
		tapSpotArt.color = value;
	}

	void SetTap()
	{
		if( showingTapSpot )
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	public void ShowTapSpot()
	{
		if( !showingTapSpot )
		{
			showingTapSpot = true;
			SetTap();
		}
	}

	public void HideTapSpot()
	{
		if( showingTapSpot )
		{
			showingTapSpot = false;
			SetTap();
		}
	}

	public void SetTapPosition( Vector3 pos )
	{
		if( showingTapSpot )
		{
			// While shown, the marker glides to the new point through Update; while hidden, it
			// snaps there so the next show starts in place.
			tapTargetPosition = pos;
		}
		else
		{
			tapTargetPosition = pos;
			tapSpot.transform.localPosition = pos;
		}
	}

	public void DamageFlash()
	{
		flashSpriteAni.Rewind( flashSpriteAniName );
		flashSpriteAni.Play( flashSpriteAniName );
	}
}
