/*
 * Gate that opens only after being tapped up to full power. Each separate press cycles power
 * through 0, 1, 2, 3 and back to 0. UpdateDoor shows the level through the gate materials, with a
 * green flash and the open effect at 3. When CheckGate is called, it plays the open animation if
 * power is at 3 and otherwise enables the blocking collider. Reset restores the shut state,
 * default power, closed animation pose and default colors, and shared tween fields let each flash
 * cancel the previous one.
 */
using UnityEngine;
using DG.Tweening;

public class TapGate : MonoBehaviour {
	private GATE_STATE currentState;
	public GameStage stage;

	public Material frameOpenMaterial;
	public Material frameShutMaterial;

	public Material gate1OpenMaterial;
	public Material gate2OpenMaterial;
	public Material gate3OpenMaterial;

	public Material gate1ShutMaterial;
	public Material gate2ShutMaterial;
	public Material gate3ShutMaterial;

	public MeshRenderer frameRenderer;

	public SkinnedMeshRenderer gate1Renderer;
	public SkinnedMeshRenderer gate2Renderer;
	public SkinnedMeshRenderer gate3Renderer;

	public Animation gateAnimation;
	public AnimationClip gateAnimationClip;

	public GameObject colliderObstacle;

	
	//COLOUR SCHEME

	private string colorAddName = "_ColorAdditive";
	private string colorTintName = "_ColorTint";
	public Color colorAddDefault = Color.black;
	public Color colorTintDefault = Color.white;


	private Color colorFlashOpen = new Color(0f, 0.5f, 0.15f);
	private Color colorFlashShut = Color.red;

	private Tween colorTween1;
	private Tween colorTween2;
	private Tween colorTween3;
	private Tween colorTween4;

	public GameObject tapOpenFX;
	public ParticleSystem tapOpenParticleSystem;

	/// <summary>
	/// Power runs from 0 to powerMax inclusive, which gives four levels, and the gate opens only at
	/// the top one.
	/// </summary>
	private const int powerMax = 3;
	[Range(0, 2)]
	public int defaultPower;
	private int power;

	private bool tapUp = true;

    void Start () {
		stage = MainGame.instance.GetGameStage();

		// The clamp keeps a value set outside the inspector range between 0 and 2, so a fresh gate
		// never starts at full power.
		defaultPower = Mathf.Clamp(defaultPower, 0, 2);

		Reset();
	}
	
	// Update is called once per frame
	void Update () {
		// Taps are read only while the gate is shut, so after opening, input is ignored until
		// Reset.
		if(currentState == GATE_STATE.SHUT)
		{
			CheckInput();
		}
	}

	public void Reset()
	{
		currentState = GATE_STATE.SHUT;

		power = defaultPower;

		UpdateDoor();

		if(tapOpenFX)
		{ tapOpenFX.SetActive(false); }

		// The blocking collider starts off and is turned on only by a failed CheckGate.
		colliderObstacle.SetActive(false);

		// Enabling the clip at time 0 with full weight, sampling it, then disabling it poses the
		// gate at the first frame without leaving it playing.
		gateAnimation[gateAnimationClip.name].time = 0f;
		gateAnimation[gateAnimationClip.name].enabled = true;
		gateAnimation[gateAnimationClip.name].weight = 1f;
		gateAnimation.Sample();
		gateAnimation[gateAnimationClip.name].enabled = false;

		ResetColorFX();
	}

	private void Tap()
	{
		// Tapping at the top wraps to 0: from a defaultPower of 1, three taps give 2, 3, then 0.
		if(power < powerMax)
		{
			power++;
		}
		else
		{
			power = 0;
		}


		UpdateDoor();
	}

	private void UpdateDoor()
	{
		if(power == 0)
		{
			gate1Renderer.material = gate1ShutMaterial;
			gate2Renderer.material = gate2ShutMaterial;
			gate3Renderer.material = gate3ShutMaterial;

			frameRenderer.material = frameShutMaterial;

			if(tapOpenFX)
			{ tapOpenFX.SetActive(false); }
		}
		else if (power == 1)
		{
			// Level 1, like level 0, turns off the open effect that level 3 turns on.
			gate1Renderer.material = gate1OpenMaterial;
			gate2Renderer.material = gate2ShutMaterial;
			gate3Renderer.material = gate3ShutMaterial;

			frameRenderer.material = frameShutMaterial;

			if(tapOpenFX)
			{ tapOpenFX.SetActive(false); }
		}
		else if (power == 2)
		{
			// Level 2 does not touch the open effect, which is already off coming from level 1 or
			// from Reset.
			gate1Renderer.material = gate1OpenMaterial;
			gate2Renderer.material = gate2ShutMaterial;
			gate3Renderer.material = gate3OpenMaterial;

			frameRenderer.material = frameShutMaterial;
		}
		else if (power == 3)
		{
			gate1Renderer.material = gate1OpenMaterial;
			gate2Renderer.material = gate2OpenMaterial;
			gate3Renderer.material = gate3OpenMaterial;

			frameRenderer.material = frameShutMaterial;

			// Reaching full power only flashes and shows the effect; the gate itself opens later,
			// through CheckGate.
			FlashGreen();
		}
	}

	private void OpenGate()
	{
		currentState = GATE_STATE.OPEN;
		colliderObstacle.SetActive(false);

		gateAnimation.Play(gateAnimationClip.name);

		frameRenderer.material = frameOpenMaterial;
	}

	public void CheckGate()
	{
		// For example, three taps from power 0 leave power at 3 and open the gate, while two taps
		// leave it blocked.
		if(power == powerMax)
        {
			OpenGate();
		}
		else
		{
			//Stop the player going through, they did not do enough taps
            colliderObstacle.SetActive(true);
		}
	}

    private void FlashGreen()
    {
        float fadeTime = 0.5f;

        // Running tweens are killed first so a new flash does not compete with a fading one on the
        // same property.
        if (colorTween1 != null)
            colorTween1.Kill();
        if (colorTween2 != null)
            colorTween2.Kill();
        if (colorTween3 != null) 
            colorTween3.Kill();
        if (colorTween4 != null)
            colorTween4.Kill();

        // Multiplying a Color by a float scales alpha too, so the frame starts at (0, 0.3, 0.09,
        // 0.6) before fading to the default additive color.
        colorTween1 = FlashColor(frameRenderer, colorFlashOpen * 0.6f, colorAddDefault, fadeTime, 0f);
        colorTween2 = FlashColor(gate1Renderer, colorFlashOpen * 0.75f, colorAddDefault, fadeTime, 0f);
        colorTween3 = FlashColor(gate2Renderer, colorFlashOpen * 0.75f, colorAddDefault, fadeTime, 0f);
        colorTween4 = FlashColor(gate3Renderer, colorFlashOpen * 0.75f, colorAddDefault, fadeTime, 0f);

        if (tapOpenFX)
        { tapOpenFX.SetActive(true); }
    }
    
    private void FlashColor(Renderer meshRenderer, Color startColor, Color toColor, float fadeTime, float delay, Tween tween)
	{
		meshRenderer.material.SetColor(colorAddName, startColor);
		tween = meshRenderer.material.DOColor(toColor, colorAddName, fadeTime)
            .SetDelay(delay);
	}

    /// <summary>
    /// Returning the tween lets callers store it and kill it before the next flash.
    /// </summary>
    private Tween FlashColor(Renderer meshRenderer, Color startColor, Color toColor, float fadeTime, float delay)
    {
        meshRenderer.material.SetColor(colorAddName, startColor);
        return meshRenderer.material.DOColor(toColor, colorAddName, fadeTime)
            .SetDelay(delay);
    }

    private void FlashRed()
	{
        float fadeTime = 0.5f;

        //Flash Red
        if (colorTween1 != null)
            colorTween1.Kill();
        if (colorTween2 != null)
            colorTween2.Kill();
        if (colorTween3 != null)
            colorTween3.Kill();
        if (colorTween4 != null)
            colorTween4.Kill();

        frameRenderer.material.SetColor(colorAddName, colorFlashShut * 0.25f);
		colorTween1 = frameRenderer.material.DOColor(colorAddDefault, colorAddName, fadeTime);

		gate1Renderer.material.SetColor(colorAddName, colorFlashShut * 0.5f);
		colorTween2 = gate1Renderer.material.DOColor(colorAddDefault, colorAddName, fadeTime);

		gate2Renderer.material.SetColor(colorAddName, colorFlashShut * 0.5f);
		colorTween3 = gate2Renderer.material.DOColor(colorAddDefault, colorAddName, fadeTime);

		gate3Renderer.material.SetColor(colorAddName, colorFlashShut * 0.5f);
		colorTween4 = gate3Renderer.material.DOColor(colorAddDefault, colorAddName, fadeTime);
    }
    
	private void ResetColorFX()
    {
		if (colorTween1 != null)
			colorTween1.Kill();
		if (colorTween2 != null)
			colorTween2.Kill();
		if (colorTween3 != null)
			colorTween3.Kill();
		if (colorTween4 != null)
			colorTween4.Kill();
		
        // Colors are set directly after the tweens are killed, so no fade still in progress can
        // override the reset.
        frameRenderer.material.SetColor(colorAddName, colorAddDefault);
		gate1Renderer.material.SetColor(colorAddName, colorAddDefault);
		gate2Renderer.material.SetColor(colorAddName, colorAddDefault);
		gate3Renderer.material.SetColor(colorAddName, colorAddDefault);
    }

	private void CheckInput()
	{
		bool tap = false;

		if(stage)
		{
			TouchInfo touchInfo = stage.GetTouchInfo();
			Transform hitObject = touchInfo.GetHitObject();

			if(hitObject)
			{
                // A tap counts when the hit object's parent is this gate object itself.
                if (hitObject.parent && gameObject == hitObject.parent.gameObject)
				{
					tap = true;
                }
				else
				{
					tap = false;
				}
			}
			else
			{
				tap = false;
			}
		}

        // This is edge detection: a press fires Tap once, and the next tap waits for a frame with
        // no hit, so holding for 30 frames adds only one power level.
        if (tapUp == true)
        {
            if (tap == true)
            {
                Tap();
                tapUp = false;
            }
        }
        else
        {
            if (tap == false)
            {
                tapUp = true;
            }
        }
    }

	public enum GATE_STATE
	{
		SHUT,
		OPEN
	}
}
