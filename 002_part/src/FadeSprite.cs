using UnityEngine;
using DG.Tweening;

/// <summary>
/// A black matte over the stage, on a SpriteRenderer beside it.
/// </summary>
public class FadeSprite : MonoBehaviour {

	public float fadeTime = 0.5f;

	private SpriteRenderer fadeSprite;
	private Tween fadeTween;

	void Awake () {
		fadeSprite = GetComponent<SpriteRenderer>();
	}

	public void Reset () {
		KillFade();
		fadeSprite.color = Color.black;
	}

	public void FadeIn () {
		KillFade();
		fadeTween = fadeSprite.DOColor(Color.clear, fadeTime);
	}

	public void FadeOut () {
		FadeOut(fadeTime);
	}

	public void FadeOut (float time) {
		KillFade();
		gameObject.SetActive(true);
		fadeTween = fadeSprite.DOColor(Color.black, time);
	}

	// A new fade stops the one still running, so two fades never fight over the colour.
	private void KillFade () {
		if (fadeTween != null) {
			fadeTween.Kill();
		}
	}
}
