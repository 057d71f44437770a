/*
 * A tappable blade that is pulled down by dragging and eases back to the top when released. Update
 * reads the stage touch each frame. While the group is held, the drag ratio follows the vertical
 * tap distance and snaps to full past halfway; otherwise the ratio decays at rSpeed per second.
 * The blade eases toward a height between top and bot. A near-full drag swaps materials and
 * particle colors to the safe look, and the defaults return when the drag falls back. Holding and
 * releasing fade the target mesh's additive color through DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class SpringBlade : MonoBehaviour {
	private SEGMENT_STATE currentState = SEGMENT_STATE.RETURN;

	public Transform blade;
	/// <summary>
	/// bot is never assigned in this class, so it stays 0 and a full drag lowers the blade to local
	/// y 0.
	/// </summary>
	private float bot;
	public float rSpeed = 4f;
    private float top = 10f;
	public float dragDistance = 100f;
    private float dragPerc;
	private float dragSnapThreshold = 0.5f;
	public float adjP;
	public float targetPosition;
	public bool free;

	public GameStage stage;

	//color-swapping prototype features
	public bool isCached;
	public Color colorAdd = Color.black;
	public Color colorTint = Color.white;
	bool safeToPass;
	Color colorTargetSelected = Color.red;
	Color colorTargetSafe = new Color(0f, 0.5f, 0.15f);
	string colorAddName = "_ColorAdditive";
	string colorTintName = "_ColorTint";

	public MeshRenderer colorTargetMesh;
	public MeshRenderer colorRing1Mesh;
	public MeshRenderer colorRing2Mesh;
	public MeshRenderer colorRing3Mesh;
	public MeshRenderer colorRing4Mesh;
    private string tweenName;

	public Material materialDefault;
	public Material materialSafe;

	public ParticleSystem particles;
	ParticleSystem.Particle[] currentParticles;
	
	void Awake()
    {
		tweenName = name + "tween";
        // The blade starts at the top, and targetPosition and adjP match so the first Lerp does not
        // jump.
        Vector3 pos = new Vector3(blade.localPosition.x, top, blade.localPosition.z);
        blade.localPosition = pos;
        targetPosition = adjP = top;
	}


	void Start () {
		stage = MainGame.instance.GetGameStage();
	}
	
	// Update is called once per frame
	void Update () {
		bool tap = false;

		if(stage)
        {
            TouchInfo touchInfo = stage.GetTouchInfo();
			Transform hitObject = touchInfo.GetHitObject();

            if(hitObject)
            {
                // A tap counts when the hit object's parent carries this object's name.
                if (hitObject.parent && name == hitObject.parent.name)
                {
                    tap = true;

                    // The selection fade starts only on the frame the hold begins, not on every
                    // frame.
                    if (currentState != SEGMENT_STATE.INTERACTION)
                    {
                        currentState = SEGMENT_STATE.INTERACTION;
                        SelectRail();
                    }

                    // For example, a tap distance of 60 over a dragDistance of 100 gives 0.6,
                    // which passes the 0.5 threshold and snaps to 1.
                    dragPerc = Mathf.Clamp01(touchInfo.GetTapDistance().y / dragDistance);

                    ////make the blade snap to the top or bottom of the segment, neatens up the look
                    if (dragPerc > dragSnapThreshold)
                    {
                        dragPerc = 1f;
                    }
                }
            }
		}

		if(!tap)
        {
            if (currentState != SEGMENT_STATE.RETURN)
            {
                currentState = SEGMENT_STATE.RETURN;
                DeselectRail();
            }
		}

        // Mathf.Lerp clamps its factor, so a negative dragPerc after release still leaves the
        // target at top. adjP then closes 10% of the gap each frame, e.g. from 10 toward 0 it goes
        // to 9, then 8.1.
        targetPosition = Mathf.Lerp(top, bot, dragPerc);
        adjP = Mathf.Lerp(adjP, targetPosition, 0.1f);
        Vector3 pos = new Vector3(blade.localPosition.x, adjP, blade.localPosition.z);
        blade.localPosition = pos;

        // After release dragPerc falls by rSpeed * deltaTime per frame, e.g. 4 * 0.02 = 0.08, so a
        // snapped value of 1 drops to 0.92 and the safe look ends.
        if (dragPerc > 0.95f)
        {
            if (!safeToPass)
            {
                SetToSafe();
                safeToPass = true;
            }
        }
        else
        {
            if (safeToPass == true)
            {
                safeToPass = false;

                // Leaving the safe range restores the default materials and particle colors, then
                // reapplies the tint that matches the current hold state.
                ResetMaterial();

                if (currentState == SEGMENT_STATE.INTERACTION)
                {
                    SelectRail();
                }
                else
                {
                    DeselectRail();
                }
            }
        }

		//fake bll rise up with release
        dragPerc -= rSpeed * Time.deltaTime;
    }

    /// <summary>
    /// Clears the safe flag and the materials; the blade height is not changed here.
    /// </summary>
    public void ResetPosition()
    {
        safeToPass = false;
        ResetMaterial();
    }

    private void ResetMaterial()
    {
        colorTargetMesh.material = materialDefault;
        colorRing1Mesh.material = materialDefault;
        colorRing2Mesh.material = materialDefault;
        colorRing3Mesh.material = materialDefault;
        colorRing4Mesh.material = materialDefault;

        var mainModule = particles.main;
        mainModule.startColor = Color.white;

        // The particle buffer is allocated once at the emitter's maximum size and shared with
        // SetToSafe.
        if (currentParticles == null)
            currentParticles = new ParticleSystem.Particle[mainModule.maxParticles];

        // Only the live particles counted by GetParticles are recolored and written back.
        int particlesNumber = particles.GetParticles(currentParticles);

        for (int i = 0; i < particlesNumber; i++)
        {
            currentParticles[i].startColor = Color.white;
        }
        particles.SetParticles(currentParticles, particlesNumber);
    }

	private void SelectRail()
	{
		if (colorTargetMesh)
		{
			// The fade starts from the current additive color, so an interrupted fade carries on
			// from where it was.
			Color cAdd = colorTargetMesh.material.GetColor(colorAddName);

			FadeToColor(colorTargetMesh, cAdd, colorTargetSelected, 0.3f, 0);
		}
	}

	private void DeselectRail()
	{
		if (colorTargetMesh)
		{
			Color cAdd = colorTargetMesh.material.GetColor(colorAddName);

			FadeToColor(colorTargetMesh, cAdd, Color.black, 0.3f, 0);
		}
	}

    private void SetToSafe()
    {
        // Materials are swapped first, so the fade below reads and animates the renderer's own
        // copy of the safe material.
        colorTargetMesh.material = materialSafe;
		colorRing1Mesh.material = materialSafe;
        colorRing2Mesh.material = materialSafe;
        colorRing3Mesh.material = materialSafe;
        colorRing4Mesh.material = materialSafe;

        var mainModule = particles.main;
        mainModule.startColor = colorTargetSafe;

        if (currentParticles == null)
            currentParticles = new ParticleSystem.Particle[mainModule.maxParticles];
        
        int particlesNumber = particles.GetParticles(currentParticles);

        for (int i = 0; i < particlesNumber; i++)
        {
            currentParticles[i].startColor = Color.green;
        }
        particles.SetParticles(currentParticles, particlesNumber);

        if (colorTargetMesh)
        {
            Color cAdd = colorTargetMesh.material.GetColor(colorAddName);

            FadeToColor(colorTargetMesh, cAdd, colorTargetSafe, 0.3f, 0);
        }
    }

    public void FadeToColor(MeshRenderer mesh, Color _currentColor, Color _targetColor, float _fadeTime, float _delay = 0f)
	{
		if(_delay < 0f)
		{ _delay = 0f;}

		mesh.material.SetColor (colorAddName, _currentColor);
        mesh.material.DOColor(_targetColor, colorAddName, _fadeTime)
            .SetDelay(_delay);
	}

	public enum SEGMENT_STATE
	{
		INTERACTION,
		RETURN
	}
}
