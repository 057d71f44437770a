/*
 * Moves the player character along a long spiral path by advancing a path parameter, projecting it
 * onto the rail below with a raycast and applying gravity toward that floor. Update runs only when
 * ready and unpaused. It calls DetectKeys to advance the parameter, then FindFloorAndRotation to
 * sample the path, face the look-ahead point and check the floor, then MoveCharacter to recover
 * speed and place the body. Missing floor, wrong-tagged rails and obstacles cause damage, which
 * can push speed negative and is limited by a delayed reset. Trigger callbacks score floor markers
 * once, collect sprockets and end the game at finish or dead zones.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MainRobotControls : MonoBehaviour {

	
	private bool endGame = false;

	/// <summary>
	/// Begins with any nodes set in the editor; Start appends 385 generated spiral nodes after
	/// them.
	/// </summary>
	public List<Vector3> controlPath;

	public Transform character;
	public bool charPause;

	public float maxShield = 3;
	public float currentShield = 1.5f;
	private bool _damageState = false;

	private Vector3 startPosition;
	private Quaternion startRotation;

	private bool gamePaused = false;
	private bool gameReady = false;
	private int gameDistance = 0;

	/// <summary>
	/// Path parameter; only its fractional part is used to sample the path, where 0 is the first
	/// node and 1 the last.
	/// </summary>
	private float pathPosition;
	private float pathPositionDefault = 0f;

	private RaycastHit hit;
	/// <summary>
	/// Path-parameter units per second: at 0.016 a full traversal takes 62.5 seconds. Negative
	/// values carry the character backward during knockback.
	/// </summary>
	private const float defaultSpeed = 0.016f;
	private float currentSpeed = 0.016f;
	private float recoverSpeed = 0.004f;
	private float slope = -2.45f;
	private float rayLength = 5;

	private Vector3 floorPosition;
	private float ySpeed;
	private string characterDirection = "forward";
	private float lookAheadAmount = 0.01f;
	private float gravity = 24f;
	private float jumpForce = 0.4f;
	private int jumpState = 0;

	private float camClamp;

	private bool gameWin = false;
	private bool gameLose = false;

	private bool bladeBlocked = false;

	private float damageDelay = 0.5f;
	private float damagePosition = 0f;
	/// <summary>
	/// How far back past damagePosition a knockback may carry the player before speed is forced to
	/// 0.
	/// </summary>
	private const float damageDistance = 0.01f;

	private int sprocketHealthAmount = 4;
	private int damageAmount = 34;

	
	public Animation animateObject;
	private enum PLAYER_ANIMATION {
		NONE = 0,
		RUN = 1,
		WALL_HIT_TRAN = 2,
		WALL_HIT = 3,
	}
	private PLAYER_ANIMATION currentAnimation;
	private Tween tweenAnimationWait;
	private string currentAniName = "none";
	private string animationRun = "Run";
	private string animationWallHitTrans = "WallHitTran";
	private string animationWallHit = "WallHit";

	private float aniTime = 1f;
	private float aniSpeed = 1f;
	private float aniCompleteBuffer = 0.05f;

	 

	private RaycastHit obstacleHit;
	private Ray ray;
	private bool wasHit = false;
	/// <summary>
	/// Bitmasks with only that layer's bit set, used to limit raycasts to it.
	/// </summary>
	private int layerMaskRail = 1 << Constants.LAYER_RAIL;
	private int layerMaskObstacle = 1 << Constants.LAYER_OBSTACLE;
	private bool triggerRun = false;
	private float runTriggerWaitTime = 0.5f;

	public float startPos = 3.7f;
	private float forwardAmount = 20;
	private float rayHeight = 2.7f;

	private GameStage stage;

	public bool damageState {
		get {
			return _damageState;
		}
	}

	void OnDrawGizmos0() {
		// Draw Node Path
		if (controlPath.Count > 0) {
			iTween.DrawPath(controlPath.ToArray(), Color.red);
			for(int i = 0; i < controlPath.Count; i++) {
				Gizmos.DrawSphere(controlPath[i], 0.7f);
			}
		}
		// Draw Ray Cast
		Debug.DrawLine(transform.TransformPoint(new Vector3(0, rayHeight, startPos)), transform.TransformPoint(new Vector3(0, rayHeight, forwardAmount)), Color.red);
		
	}

	// Use this for initialization
	void Start () {
		// Looks up the Animation component by scene path; all later clip calls depend on this
		// lookup succeeding.
		animateObject = GameObject.Find("Theo/shermanRot").GetComponent<Animation>();
		stage = MainGame.instance.GetGameStage ();
		character = transform;
		currentSpeed = defaultSpeed;
		recoverSpeed = 0.008f;
		gameDistance = 0;
		pathPosition = pathPositionDefault;

		List<Vector3> nodes = new List<Vector3>(controlPath);

		float radiusX = 88f;
		// Angle step chosen so neighbouring nodes lie an arc of 6.219 units apart on radius 88:
		// 6.219 / 88 ≈ 0.0707 radians, negated.
		float nodeSpace = 6.219f / radiusX * -1f;
		Vector3 nextPosition = new Vector3();

		// Builds a descending helix: node i sits at angle -0.0707·i and height 3 - 2.45·i. Node 0
		// is (88, 3, 0); node 384 lies about 27.1 radians (4.3 turns) round, at y -937.8.
		for(int i = 0; i < 385; i++) {
			float _angle = (nodeSpace * i);
			nextPosition.x = (radiusX * Mathf.Cos(_angle));
			nextPosition.y = (slope * i) + 3f;
			nextPosition.z = (radiusX * Mathf.Sin(_angle));

			nodes.Add (nextPosition);
		}
		controlPath = new List<Vector3>(nodes);

		FindFloorAndRotation();
		MoveCharacter();

		PlayAnimation(PLAYER_ANIMATION.RUN);
		// Pause(false) only sets charPause, so the character holds still until Unpause clears it;
		// Update also waits for SetReady(true).
		Pause (false);
	}
	
	// Update is called once per frame
	void Update () {
		if (gamePaused || !gameReady) {
			return;
		}

		ray.origin = transform.TransformPoint(new Vector3(0, rayHeight, startPos));
		ray.direction = transform.TransformDirection (new Vector3(0, rayHeight, forwardAmount));

		// Ends as a win once the fractional parameter is within lookAheadAmount of the path end,
		// e.g. w 0.99 + 0.01 reaches 1.
		float w = pathPosition % 1;

		// check if segment is near end
		if (w + lookAheadAmount >= 1) {
			endGame = true;
			stage.EndGame(true);
		}

		DetectKeys();
		FindFloorAndRotation();
		MoveCharacter();

		AnimationUpdate ();
	}

	/// <summary>
	/// Must run before Restart, which restores the pose captured here.
	/// </summary>
	public void SetStartState() {
		startPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		startRotation = transform.rotation;
	}

	/// <summary>
	/// Advances the parameter by currentSpeed per second unless charPause is set; because
	/// currentSpeed can be negative, this step also carries knockback. Holding left moves back at
	/// the same rate, clamped at 0.
	/// </summary>
	void DetectKeys() {
		characterDirection = "forward";

		if (!charPause) {
			pathPosition += Time.deltaTime * currentSpeed;
		}
		
		if (Input.GetKeyDown("left")) {
			// Only the frame the key goes down turns the look-ahead backward; the direction resets
			// to forward at the top of every call.
			characterDirection = "reverse";
		}
		if (Input.GetKey("left")) {
			// Moving back stops at 0, the start of the path.
			float _posSub = pathPosition - (Time.deltaTime * currentSpeed);
			if (_posSub < 0) {
				pathPosition = 0;
			} else {
				pathPosition -= Time.deltaTime * currentSpeed;
			}
		}
	}

	public void SetReady(bool _ready) {
		gameReady = _ready;
	}

	public float GetCamClamp() {
		return camClamp;
	}

	void AnimationUpdate() {
		if (currentAnimation == PLAYER_ANIMATION.RUN || currentAnimation == PLAYER_ANIMATION.NONE) {
			// do nothing
		} else if (currentAnimation == PLAYER_ANIMATION.WALL_HIT_TRAN) {
			AnimationState currentState = animateObject[currentAniName];
			// Wall-hit clips hand back to the run clip once within aniCompleteBuffer (0.05 s) of
			// their length.
			if (currentState.time >= currentState.length - aniCompleteBuffer) {
				PlayAnimation(PLAYER_ANIMATION.RUN);
			}
		} else if (currentAnimation == PLAYER_ANIMATION.WALL_HIT) {
			AnimationState currentState = animateObject[currentAniName];
			if (currentState.time >= currentState.length - aniCompleteBuffer) {
				PlayAnimation(PLAYER_ANIMATION.RUN);
			}
		}
	}

	string GetAnimationName(PLAYER_ANIMATION ani) {
		string animation = string.Empty;
		switch (ani) {
			case PLAYER_ANIMATION.RUN:
				animation = animationRun;
			break;
			case PLAYER_ANIMATION.WALL_HIT_TRAN:
				animation = animationWallHitTrans;
			break;
			case PLAYER_ANIMATION.WALL_HIT:
				animation = animationWallHit;
			break;
		}
		return animation;
	}

	void PlayAnimation(PLAYER_ANIMATION ani) {
		string animation = GetAnimationName (ani);
		// A request for the clip already playing is ignored, so repeated RUN calls don't restart
		// it; NONE maps to an empty name and is ignored too.
		if (animation != string.Empty && animation != currentAniName) {
			currentAnimation = ani;
			currentAniName = animation;
			animateObject.Rewind(currentAniName);
			animateObject.Play(currentAniName);
		}
	}

	void PauseAnimation() {
		if (currentAnimation == PLAYER_ANIMATION.NONE) {
			return;
		}
		animateObject [currentAniName].speed = 0;
	}

	void UnPauseAnimation() {
		if (currentAnimation == PLAYER_ANIMATION.NONE) {
			return;
		}
		animateObject [currentAniName].speed = aniSpeed;
	}

	/// <summary>
	/// Leaves the game paused with speed and path parameter reset, and puts the character back at
	/// the pose saved by SetStartState.
	/// </summary>
	public void Restart() {
		endGame = false;
		gamePaused = true;
		gameWin = false;
		gameLose = false;

		currentSpeed = defaultSpeed;
		recoverSpeed = 0.008f;
		gameDistance = 0;
		pathPosition = pathPositionDefault;
		FindFloorAndRotation();
		transform.position = startPosition;
		transform.rotation = startRotation;
		PlayAnimation (PLAYER_ANIMATION.RUN);
	}

	/// <summary>
	/// charPause is set on every call; only paused true also stops Update and freezes the current
	/// clip.
	/// </summary>
	public void Pause(bool paused) {
		charPause = true;
		if (paused) {
			gamePaused = true;
			PauseAnimation ();
		}
	}

	/// <summary>
	/// The character moves again only if bladeBlocked is false; paused true also resumes Update and
	/// the clip.
	/// </summary>
	public void Unpause(bool paused) {
		if (!bladeBlocked) {
			charPause = false;
		}
		if (paused) {
			gamePaused = false;
			UnPauseAnimation ();
		}
	
		endGame = false;
	}

	public void GameWin() {
		gameWin = true;
		// The halving lasts after a win because MoveCharacter skips recovery while gameWin is set;
		// after GameLose the recovery branch raises speed back toward defaultSpeed.
		currentSpeed *= 0.5f;
	}

	public void GameLose() {
		gameLose = true;
		currentSpeed *= 0.5f;
	}

	public Vector3 camLock() {
		return floorPosition;
	}



	/// <summary>
	/// Samples the path at the parameter's fraction and at a point 0.01 ahead, or behind when
	/// reversing, turns toward that point and keeps only the yaw. The look-ahead height is exposed
	/// as camClamp.
	/// </summary>
	void FindFloorAndRotation() {
		
		float w = pathPosition % 1;
		
		Vector3 floorPos = iTween.PointOnPath(controlPath.ToArray(), w);
		
		Vector3 targetPosition;
		if (characterDirection == "forward") {
			targetPosition = iTween.PointOnPath(controlPath.ToArray(), w + lookAheadAmount);
		} else {
			targetPosition = iTween.PointOnPath(controlPath.ToArray(), Mathf.Max(w - lookAheadAmount, 0));
		}

		character.LookAt(targetPosition);
		camClamp = targetPosition.y;
		float angle = character.eulerAngles.y;
		character.eulerAngles = new Vector3(0, angle, 0);
		 
		// Searches for rail up to 5 units below the path point. On a miss, floorPosition keeps its
		// last value and the player takes knockback damage; a hit on a rail not tagged Floor or
		// floorSeg damages without knockback.
		if (Physics.Raycast (floorPos, -Vector3.up, out hit, rayLength, layerMaskRail)) {
			Debug.DrawRay (floorPos, -Vector3.up * hit.distance);
			floorPosition = hit.point;

			if (hit.transform.tag != "Floor" && hit.transform.tag != "floorSeg") {
				DamagePlayer(false);
			}
		} else {
			DamagePlayer();
		}
	}

	void MoveCharacter() {

		// Knockback recovery: speed climbs from -0.016 at 0.008 per second, but snaps to 0 once
		// the player is 0.01 behind damagePosition. With these values that happens after about
		// 0.78 s, before speed would reach 0 on its own at 2 s; the next branch then raises it to
		// 0.016 over 2 s.
		if (currentSpeed < 0) {
			currentSpeed += (recoverSpeed * 1f * Time.deltaTime);
			if (pathPosition <= damagePosition - damageDistance) {
				currentSpeed = 0;
			}
		} else if (currentSpeed < defaultSpeed && !gameWin) {
			currentSpeed += (recoverSpeed * Time.deltaTime);
			currentSpeed = Mathf.Clamp(currentSpeed, -defaultSpeed, defaultSpeed);
		}

		

		// Gravity accumulates in ySpeed and pulls the character down each frame; reaching floor
		// height snaps it onto floorPosition and clears the fall speed.
		ySpeed += gravity * Time.deltaTime;
		
		character.position = new Vector3(floorPosition.x, character.position.y - ySpeed, floorPosition.z);

		if (character.position.y <= floorPosition.y) {
			ySpeed = 0;
			jumpState = 0;
			character.position = new Vector3(floorPosition.x, floorPosition.y, floorPosition.z);
		}
	}

	/// <summary>
	/// Ignored while an earlier hit is still inside its 0.5 s window. Records where the hit
	/// happened so knockback can be limited, and deals 34 damage through MainGame. The game ends as
	/// a loss when the returned value is 0 or less, then OnDamageComplete is scheduled to close the
	/// window.
	/// </summary>
	private void DamagePlayer(bool _knockback = true) {
		if (_damageState) {
			return;
		}
		if (tweenAnimationWait != null) {
			tweenAnimationWait.Kill();
		}
		_damageState = true;

		if (_knockback) {
			currentSpeed = -defaultSpeed;
		}
		damagePosition = pathPosition;

		PlayAnimation(PLAYER_ANIMATION.WALL_HIT);
		GameScreens.instance.DamageFlash();

		int result = MainGame.instance.DamagePlayer(damageAmount);
		if (result <= 0) {
			stage.EndGame(false);
		}

		tweenAnimationWait = DOVirtual.DelayedCall(damageDelay, OnDamageComplete);
	}

	void OnDamageComplete() {
		_damageState = false;
		PlayAnimation(PLAYER_ANIMATION.RUN);
	}

	void MoveCamera() {
	}

	/// <summary>
	/// Ignored while paused.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (gamePaused) {
			return;
		}
		if (other.tag == "Floor" || other.tag == "floorSeg") {
			FloorCount floorCount = other.gameObject.GetComponent<FloorCount>();

			int floorID = floorCount.GetFloorID();
			int type = floorCount.GetFloorType();
			GameTuts.TUTORIAL tutType = floorCount.GetTutType();

			// playerPassed lets each floor marker score and set gameDistance only once until
			// FloorCount.Reset; type 6 scores nothing.
			if (!floorCount.playerPassed) {
				floorCount.playerPassed = true;
				gameDistance = floorID;
				

				if (type == 0) {
					MainGame.instance.AddToScore(Constants.SCORE_RAIL_BASIC);
				} else if (type == 1 || type == 2 || type == 3) {
					MainGame.instance.AddToScore(Constants.SCORE_RAIL_SNAP);
				} else if (type == 4) {
					MainGame.instance.AddToScore(Constants.SCORE_CRATE);
				} else if (type == 5) {
					MainGame.instance.AddToScore(Constants.SCORE_SPRINGBLADE);
				} else if (type == 6) {
				} 
				
				 else if (type == 7) {
					MainGame.instance.AddToScore(Constants.SCORE_TAPGATE);
				}
			}

			// The tutorial request goes out on every entry, not only the first.
			if (tutType != GameTuts.TUTORIAL.NONE) {
				MainGame.instance.ShowTutorial(tutType);
			}
		}

		if (other.tag == "Obstacle") {
			
			ObstacleType obstacleType =  other.GetComponent<ObstacleType>();
			DamagePlayer(obstacleType.knockback);
		}
		if (other.tag == "sprocket") {
			Sprocket sprocket = other.gameObject.GetComponent<Sprocket>();
			// Pickup needs the sprocket in its COLLECTED state; OnTriggerStay repeats this check,
			// so a sprocket that reaches that state while the player is already inside still gets
			// picked up.
			if (sprocket && sprocket.GetCurrentState() == Sprocket.SPROCKET_STATES.COLLECTED) {
				sprocket.PlayerGet();
				MainGame.instance.HealPlayer(sprocketHealthAmount);
				MainGame.instance.CollectSprocket();
				MainGame.instance.AddToScore(Constants.SCORE_SPROCKET);
			}
		}
		if (other.transform.tag == "Finish") {
			endGame = true;

			stage.EndGame(true);
		}

		if (other.transform.tag == "DeadZone") {
			PlayAnimation (PLAYER_ANIMATION.WALL_HIT);
			endGame = true;
			stage.EndGame(false);
		}

		if (other.transform.tag == "TapGateEnter") {
			// The gate component sits on the trigger's parent object.
			TapGate tapGate = other.transform.parent.GetComponent<TapGate>();
			tapGate.CheckGate();
		}
	}

	void OnTriggerExit(Collider other) {
		// Leaving a dead zone before the game has ended clears bladeBlocked and lets the character
		// move again through Unpause(false).
		if (other.transform.tag == "DeadZone" && !endGame) {
			bladeBlocked = false;
			Unpause (false);
		}
	}

	void OnTriggerStay(Collider other) {
		if (other.tag == "sprocket") {
			Sprocket sprocket = other.gameObject.GetComponent<Sprocket>();
			if (sprocket && sprocket.GetCurrentState() == Sprocket.SPROCKET_STATES.COLLECTED) {
				sprocket.PlayerGet();
				MainGame.instance.HealPlayer(sprocketHealthAmount);
				MainGame.instance.CollectSprocket();
				MainGame.instance.AddToScore(Constants.SCORE_SPROCKET);
			}
		}
	}
}
