using UnityEngine;
using System.Collections.Generic;

public class CamMount : MonoBehaviour 
{
    public bool ready = false;
    public CamTrack camTrack;
    public GameObject mountPoint;

	public float speed = 0.015f;	// Speed of the camera relative to the robot
	/// <summary>
	/// The glide runs pathPercent down from 0.05 to pathPercentComplete; at 0.015 per second that
	/// takes about 3.3 s, just over the 3 s countdown.
	/// </summary>
	private float pathPercent = 0.05f;
    private float pathPercentDefault = 0.05f;
	private float pathPercentComplete = 0.0f; // Path percentage that will trigger the mount
    public Vector3 angleSave;

    private float startTime = 3.0f;
    public List<Vector3> controlPath;

    public Vector3 angleStart;
    private Vector3 startPosition;
    private Quaternion startRotation;

	public bool mounted = false;

    private float startDelay;

    public StartCountDown timer;

    // Level complete effects
    public bool levelCompleteMove = false;
    private float levelCompleteDistanceMoved = 0.0f;
    private float levelCompleteSpeed = 15.0f;
    private float levelCompleteMaxDistance = 30.0f;

	void Awake()
	{
        timer = gameObject.AddComponent<StartCountDown>();

        startPosition = transform.position;
        startRotation = transform.rotation;
	}

	void Start () 
	{
	}

    // Start counting down to before stating the cam move
    public void StartCamMount()
    {
        // Get the mount onject that represents the player controlling the game
        mountPoint = MainGame.instance.GetRobot().gameObject;

        pathPercent = pathPercentDefault;
        controlPath = camTrack.GetPath();

        camTrack.transform.position = iTween.PointOnPath(controlPath.ToArray(), (pathPercent % 1.0f));

        // Start countdown to the point of start and pause the game untill you are in position.
        // Payload unpauses the game when the countdown reaches zero, so the pause must follow the
        // coroutine start.
        StartCoroutine(timer.RunMe(Payload, startTime));
        MainGame.instance.GetGameStage().PauseGame();
        ready = true;
    }
	
	// Update is called once per frame
	void Update () 
	{
        if (!ready) return;

        pathPercent -= Time.deltaTime * speed;
        if (pathPercent <= pathPercentComplete )
        {
            // Mount runs once per level; the flag is cleared only by ResetCamera.
            if (!mounted)
            {
                pathPercent = pathPercentComplete;
                Mount();
                mounted = true;
            }
        }
        else if(transform.parent.name == "CamTrack")
        {
            camTrack.transform.position = iTween.PointOnPath( controlPath.ToArray(), (pathPercent % 1.0f));
        }

        // Level complete effects
        if (levelCompleteMove)
        {
            MoveTowardsPlayer();
        }
	}

	/// <summary>
	/// Expects controlPath to hold the track path, as set by StartCamMount.
	/// </summary>
	public void ResetCamera()
	{
		mounted = false;
        transform.parent = camTrack.transform;
        transform.position = startPosition;
        transform.rotation= startRotation;
		pathPercent = pathPercentDefault;
        camTrack.transform.position = iTween.PointOnPath(controlPath.ToArray(), (pathPercent % 1.0f));
        levelCompleteMove = false;
        levelCompleteDistanceMoved = 0.0f;

	}

    void Payload()
    {
        MainGame.instance.GetGameStage().UnPauseGame();
    }

	void Mount()
	{
		// Setting parent keeps the world pose, so the camera stays where the glide ended and then
		// follows the robot.
		transform.parent = mountPoint.transform;
	}

    // Level Complete
    public void LevelCompleted()
    {
        levelCompleteMove = true;
    }

    void MoveTowardsPlayer()
    {
        // Forward travel stops after 30 units, which is 2 s at 15 units per second; the look keeps
        // easing afterwards.
        if (levelCompleteDistanceMoved < levelCompleteMaxDistance)
        {
            levelCompleteDistanceMoved += levelCompleteSpeed * Time.deltaTime;
            transform.position += transform.forward * levelCompleteSpeed * Time.deltaTime;
        }

        SmoothLook();
    }

    void SmoothLook()
    {
        Vector3 tarDirection = (mountPoint.transform.position - transform.position);

        // A fixed 0.01 factor per frame closes about 1% of the remaining turn each frame, so the
        // easing speed depends on frame rate.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(tarDirection), 0.01f);
    }
}
