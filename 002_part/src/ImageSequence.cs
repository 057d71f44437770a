/*
 * Plays a list of textures as a flip-book on this object's material, swapping _MainTex at
 * framerate frames per second while animate is set. Update calls Animate, which gathers frame time
 * and, once a frame interval has passed, steps currentFrame with NextFrame and shows it with
 * UpdateFrame. currentFrame counts from 1, so frame n is frames[n - 1]. Play, Stop, SetDirection,
 * SetStyle and Reset change playback from outside, and OnComplete fires when a play-once run ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class ImageSequence : MonoBehaviour
{
    public enum PLAY_DIRECTION 
    {
        FORWARD =0,
        REVERSE =1
    }

    public enum ANIMATE_STYLE 
    {
        LOOP =0,
        PLAY_ONCE =1,
        PING_PONG =2,
    }

    [Header("Playback Direction")]
    public PLAY_DIRECTION direction;
    [Header("Loop Settings")]
    public ANIMATE_STYLE style;
    [Header("Frame Sequence")]
    public List<Texture2D> frames;

    public bool animate = true;
    public float framerate = 60.0f;
    public int startFrame = 1;
    public int currentFrame = 1;
    /// <summary>
    /// Seconds per frame. Animate rebuilds it from framerate on every call, so framerate can change
    /// during playback; 60 gives about 0.0167.
    /// </summary>
    private float incrementTime = 0.20f;

    [Header("Events")]
    [SerializeField]
    private UnityEvent OnComplete = new UnityEvent();

    private float timeCount = 0.0f;
    private Material material;

    void Awake()
    {
        // Renderer.material gives this renderer its own material copy, so texture swaps here do
        // not change other objects that use the same asset.
        material = GetComponent<Renderer>().material;

        timeCount = 0.0f;

        // Frames count from 1, so a value below 1 becomes the first frame.
        if (startFrame < 1)
            startFrame = 1;

        currentFrame = startFrame;
        UpdateFrame();
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (animate)
        {
            Animate();
        }
    }

    /// <summary>
    /// Unity also calls a method with this name in the editor when the component is added or reset,
    /// which can happen before Awake has set material, so GetMaterial fills it first.
    /// </summary>
    public void Reset()
    {
        currentFrame = startFrame;
        GetMaterial();
        UpdateFrame();
    }

    public void Play()
    {
        animate = true;
    }

    public void Stop()
    {
        animate = false;
    }

    public void SetDirection(PLAY_DIRECTION _direction)
    {
        direction = _direction;
    }

    public void SetStyle(ANIMATE_STYLE _style)
    {
        style = _style;
    }

    private void Animate()
    {
        incrementTime = 1f / framerate;

        timeCount += Time.deltaTime;
        // At most one frame steps per Update: at framerate 60 and a 0.05 s frame, timeCount goes
        // to 0.05, drops to about 0.033 after one step, and the surplus carries into the next
        // Update.
        if (timeCount >= incrementTime)
        {

            timeCount -= incrementTime;

            NextFrame();
            UpdateFrame();
        }
    }

    private void NextFrame()
    {


        // Direction moves the index first, and the style switch below then pulls any out-of-range
        // index back into 1 to frames.Count.
        switch (direction)
        {
            case PLAY_DIRECTION.FORWARD:
                currentFrame++;
                break;
            case PLAY_DIRECTION.REVERSE:
                currentFrame--;
                break;
        }

        switch (style)
        {
            // The index wraps both ways: with 5 frames, 6 becomes 1 and 0 becomes 5.
            case ANIMATE_STYLE.LOOP:
                if (currentFrame < 1)
                    currentFrame = frames.Count;
                if (currentFrame > frames.Count)
                    currentFrame = 1;
                break;
            // Play stops on the last frame reached in either direction and clears animate. Update
            // then stops calling Animate, so OnComplete fires once per run.
            case ANIMATE_STYLE.PLAY_ONCE:
                if (currentFrame > frames.Count)
                {
                    currentFrame = frames.Count;
                    animate = false;
                    if(OnComplete != null){
                        OnComplete.Invoke();
                    }
                }
                else if (currentFrame < 1)
                {
                    currentFrame = 1;
                    animate = false;
                    if (OnComplete != null)
                    {
                        OnComplete.Invoke();
                    }
                }

                break;
            case ANIMATE_STYLE.PING_PONG:

                //Forward or Reverse
                if (direction == PLAY_DIRECTION.FORWARD)
                {
                    // With 4 frames, forward runs 1, 2, 3, 4, and then 5 turns into 3 and
                    // reverses, so the end frame is not shown twice; in reverse, 0 turns into 2
                    // the same way.
                    if (currentFrame > frames.Count)
                    {
                        //Remain at end-frame, reverse
                        currentFrame = frames.Count - 1;
                        SetDirection(PLAY_DIRECTION.REVERSE);
                    }
                }
                else if (direction == PLAY_DIRECTION.REVERSE)
                {
                    if (currentFrame < 1)
                    {
                        //Remain at start-frame, set forward
                        currentFrame = 2;
                        SetDirection(PLAY_DIRECTION.FORWARD);
                    }
                }

                break;
        }
    }

    public void GetMaterial()
    {
        if (!material)
        {
            material = GetComponent<Renderer>().material;
        }
    }

    public void UpdateFrame()
    {
        // This needs 1 <= currentFrame <= frames.Count. A null slot in the list leaves the
        // previous texture showing.
        Texture2D tex = frames[currentFrame - 1];
        if (tex)
            material.SetTexture("_MainTex", tex);
    }

    public void EditorUpdateFrame()
    {
        if (!material)
        {
            // In the editor, sharedMaterial edits the material asset itself instead of creating a
            // per-object copy, so every object using that asset shows this frame.
            material = GetComponent<Renderer>().sharedMaterial;
        }

        UpdateFrame();
    }
}
