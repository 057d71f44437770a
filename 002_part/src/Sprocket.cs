/*
 * Collectible that spins while idle, is claimed by a tap, and then follows the player until
 * PlayerGet completes it. Start adds it to the game's sprocket total and reparents it under the
 * stage's container. Update spins it even while paused, but checks taps or follows only when
 * unpaused. Restart returns it to the idle state at its start position, with the model and
 * collider re-enabled.
 */
using UnityEngine;

public class Sprocket : MonoBehaviour
{
	public GameObject sprocketObject;
	public GameObject sprocketEffects;
	private Collider sprocketCollider;
    private SPROCKET_STATES currentState;
	private Vector3 spinSpeed = new Vector3(0f, 360f, 0f);
    private float followSpeed = 12f;
	private Vector3 playerOffset = new Vector3(0f, 4f, 0f);
	private GameObject player;

	private Vector3 initialPosition;
	private Quaternion initialRotation;

	private GameStage stage;
	private TouchInfo touchInfo;

	private void Awake()
	{
		currentState = SPROCKET_STATES.IDLE;

		initialPosition = transform.position;
		initialRotation = Quaternion.identity;
		sprocketCollider = GetComponent<Collider>();

		sprocketObject.transform.rotation = initialRotation;
		sprocketObject.SetActive(true);
		sprocketEffects.SetActive(false);
		sprocketCollider.enabled = true;

		name = name + Random.Range(0, 200);
	}

	void Start()
    {
        stage = MainGame.instance.GetGameStage();
        MainGame.instance.AddSprocketToTotal();
		transform.parent = GameStage.instance.sprocketContainer.transform;
    }

	void Update()
    {
        SpinSprocket();

        // Spinning happens before this check, so sprockets keep turning during a pause.
        if (stage.gamePaused)
            return;

        if (currentState == SPROCKET_STATES.IDLE)
        {
            CheckTap();
        }
        else if (currentState == SPROCKET_STATES.COLLECTED)
        {
            FollowPlayer();
        }
    }

    public SPROCKET_STATES GetCurrentState()
    {
        return currentState;
    }

    public void Restart()
	{
		currentState = SPROCKET_STATES.IDLE; //<-- ONESHOT sprockets dont resume, they replay from the begining!

		transform.position = initialPosition;
		sprocketObject.transform.rotation = initialRotation;
		sprocketObject.SetActive(true);
		sprocketEffects.SetActive(false);
		sprocketCollider.enabled = true;

        player = null;
	}

    public void PlayerGet()
    {
        // Only a sprocket already following the player can complete, so calls made in IDLE or
        // COMPLETE are ignored.
        if(currentState == SPROCKET_STATES.COLLECTED)
        {
            currentState = SPROCKET_STATES.COMPLETE;
            sprocketObject.SetActive(false);
            sprocketEffects.SetActive(true);
            sprocketCollider.enabled = false;
        }
    }

    public void PlayerCollideEnter()
	{
    }

    public void PlayerCollideExit()
	{
	}


	private void CheckTap()
	{
		if(stage)
		{
			touchInfo = stage.GetTouchInfo();

			// Collection needs the stage to report this exact transform, not a child matched by
			// name.
			if(touchInfo.GetCollectObject() == transform)
			{
                Collect();
			}
		}
	}

	private void SpinSprocket()
	{
		if (currentState == SPROCKET_STATES.IDLE) 
		{
			sprocketObject.transform.Rotate(spinSpeed * Time.deltaTime);
		}
		else if (currentState == SPROCKET_STATES.COLLECTED)
		{
			sprocketObject.transform.Rotate(spinSpeed * 2f * Time.deltaTime);
		}
	}

	private void Collect()
	{
        // The player object is cached here and cleared by Restart, and FollowPlayer relies on it
        // being set.
        player = GameStage.instance.mainRobotControls.gameObject;
        currentState = SPROCKET_STATES.COLLECTED;
        Object collectPrefab = Resources.Load("Prefabs/SprocketCollectPrefab");
        Instantiate(collectPrefab, transform.position, Quaternion.identity); //<-- VISUAL ONLY, NO LOGIC!
	}

    private void FollowPlayer()
    {
        // Each frame closes 0.85 * 12 * deltaTime of the gap to a point 4 units above the player,
        // about 20% at a deltaTime of 0.02.
        Vector3 followDirection = (player.transform.position + playerOffset - transform.position) * 0.85f;
        transform.position += followDirection * Time.deltaTime * followSpeed;
	}

    public enum SPROCKET_STATES
    {
        IDLE,
        COLLECTED,
        COMPLETE
    }
}
