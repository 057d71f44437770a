/*
 * Drives one track segment. Snap-rail segments (types 1–3) slide back into line when the player
 * touches them and swipes the matching way. Crate, spring-blade and tap-gate segments have no
 * swipe motion here and take part only in reset and effects. Each frame, Update reads the stage's
 * shared TouchInfo, moves the segment between IDLE, INTERACTION and COMPLETE, and hands off to a
 * per-type mech method that animates the body until it locks. Restart returns everything to the
 * opened start pose captured in Awake. All color feedback runs through FadeToColor, which keeps a
 * single live tween on the additive color.
 */
using UnityEngine;
using DG.Tweening;

public class FloorSegment : MonoBehaviour {

	/// <summary>
	/// Stays -1 until assigned; it is forwarded to GameFloor.StartRipple and read through
	/// FloorCount as the player's distance.
	/// </summary>
	public int floorID = -1;
	/// <summary>
	/// Signed offset along the slide axis, set by Open and clamped by SetPosition: positive for
	/// type 3, zero or negative for types 1 and 2.
	/// </summary>
	public float distance;
	public Vector3 offset;
	/// <summary>
	/// Body's local position captured in Awake; Restart puts the body back here before SetPosition
	/// applies the open offset.
	/// </summary>
	private Vector3 startPosition;
	public Transform body;

	public FloorCount floorCount;
	public GameObject trackCollider;
	public GameObject touchCollider;
	public GameObject railOutFXObject;
	public GameObject railOutTrailFXObject;

	public GameObject crateObject;
	public GameObject crateCollision;
	public GameObject crateEffects;
	public Animation crateAnimation;
	public GameObject crateFXObject;
	public ImageSequence crateFXImageSeq;
	/// <summary>
	/// Clip name looked up in crateAnimation; ResetCrateAnimation and ShowAnimation both expect a
	/// state with this name.
	/// </summary>
	public string crateAnimationDestroy = "TapDestroy";

	public SpringBlade springBladeObject;
	public MiniBlade miniBladeObject;
	public TapGate tapGateObject;

	public int points = 5;
	public bool cached;
	private bool inputActive;
	public TouchInfo touchInfo;
	public GameStage stage;

	public Vector3 playerInfo;

	/// <summary>
	/// IDLE and INTERACTION toggle with touch, while COMPLETE holds until Restart and keeps the
	/// lock effects from repeating.
	/// </summary>
	public enum SEGMENT_STATE {
		IDLE = 0,
		INTERACTION = 1,
		RETURN = 2,
		COMPLETE = 3,
	}

	private SEGMENT_STATE currentState;

	/// <summary>
	/// Swipe flags latch once set and only Restart clears them, so one qualifying swipe keeps the
	/// mech running every frame until it completes.
	/// </summary>
	public bool isSwiped = false;
	public bool isUp = false;
	public bool isDown = false;
	public bool isSwiped2 = false;
	public bool isRight = false;
	public bool allow = false;
	public int type = 0;
	public int floorSize = 1;
	/// <summary>
	/// How far an opened rail sits from its locked place; segmentSpeed is the slide rate in units
	/// per second.
	/// </summary>
	private float distanceOut = 10f;
	private float segmentSpeed = 33f;
	

	public Color colorAdd = Color.black;
	public Color colorTint = Color.white;
	/// <summary>
	/// Shader property names on colorTargetMesh's material; only the additive color is ever
	/// tweened.
	/// </summary>
	private string colorAddName = "_ColorAdditive";
	private string colorTintName = "_ColorTint";
	public MeshRenderer colorTargetMesh;
	private string tweenName;
	private Tween colorTween;

	public GameTuts.TUTORIAL tutType;

	void Awake() {
		tweenName = name + "tween";
		startPosition = body.localPosition;
		// Opens using the type set at this moment; if type changes later, distance only follows it
		// at the next Restart, which calls Open again.
		Open (true);
	}

	// Use this for initialization
	void Start () {
		stage = MainGame.instance.GetGameStage ();
		currentState = SEGMENT_STATE.IDLE;
		// Only types 1 to 5 poll touch input; every other type disables this component so Update
		// never runs for it.
		switch (type) {
			case 0:
			case 10:
				inputActive = false;
			break;
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				inputActive = true;
			break;
		}

		if (!inputActive) {
			this.enabled = false;
		}
		if (railOutTrailFXObject) {
			railOutTrailFXObject.SetActive(false);
		}
		// Crate and spring-blade segments (4, 5) start COMPLETE, so touching them never enters
		// INTERACTION.
		RailCheck();
	}
	
	// Update is called once per frame
	void Update () {
		if (inputActive) {
			touchInfo = stage.GetTouchInfo();
			Transform hitObject = touchInfo.GetHitObject();
			// swiping
			if (hitObject && !touchInfo.isLocked()) {
				// A hit counts only when the touched collider's parent has this segment's name, so
				// colliders must be direct children and segment names need to differ.
				if (hitObject.parent && hitObject.parent.name == transform.name) {
					allow = true;
					// Only the first frame of a touch tints red and swaps the idle rail FX for the
					// trail FX.
					if (currentState == SEGMENT_STATE.IDLE) {
						currentState = SEGMENT_STATE.INTERACTION;
						if (colorTargetMesh) {
							Color oldColor = colorTargetMesh.material.GetColor(colorAddName);
							FadeToColor(colorTargetMesh, oldColor, Color.red, 0.3f, 0f);
						}
						if (railOutFXObject && railOutFXObject.activeSelf) {
							railOutFXObject.SetActive(false);
						}
						if (railOutTrailFXObject && !railOutTrailFXObject.activeSelf) {
							railOutTrailFXObject.SetActive(true);
						}
					}
				}
			} else {
				// Releasing, or a locked touch, drops back to IDLE and fades the tint to black;
				// the idle rail FX comes back only if no swipe was recorded.
				if (currentState == SEGMENT_STATE.INTERACTION) {
					currentState = SEGMENT_STATE.IDLE;
					ReturnColor();
					if (railOutFXObject && !isSwiped && !isSwiped2 && !railOutFXObject.activeSelf) {
						railOutFXObject.SetActive(true);
					}
					if (railOutTrailFXObject && railOutTrailFXObject.activeSelf) {
						railOutTrailFXObject.SetActive(false);
					}
				}
			}

			// allow stays true after the first touch until Restart, so swipe angles keep being
			// read after the finger leaves the segment.
			if (allow) {
				// Swipe Down
				if (touchInfo.getAngleCached > 1f) {
					isSwiped = true;
					isDown = true;
				}
				// Swipe Up
				if (touchInfo.getAngleCached < -1f) {
					isSwiped = true;
					isUp = true;
				}
				// Swipe Right
				if (touchInfo.getAngle2Cached > 1f) {
					isSwiped2 = true;
					isRight = true;
				}
				// Each rail type answers one direction: type 3 to down, type 2 to up, type 1 to
				// right; other types fall to the empty Default_Mech.
				switch (type) {
					case 3:
						if (isSwiped && isDown) {
							Type_Up_Mech();
						}
					break;
					case 2:
						if (isSwiped && isUp) {
							Type_Down_Mech();
						}
					break;
					case 1:
						if (isSwiped2 && isRight) {
							Type_Out_Mech();
						}
					break;
					default:
						Default_Mech();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Places the body at offset plus distance along the slide axis, clamping distance to the side
	/// that type opens toward. Example: type 3 after Open(true) has distance 10, so with offset.y 0
	/// the body sits at y 10; type 1 has distance -10, giving x = offset.x - 10. Other types leave
	/// the body untouched.
	/// </summary>
	void SetPosition() {
		Vector3 _newPosition = new Vector3(body.localPosition.x, body.localPosition.y, body.localPosition.z);

		if (type == 3) {
			if (distance < 0) {
				distance = 0;
			}
			_newPosition.y = offset.y + distance;
			body.localPosition = _newPosition;
		} else if (type == 2) {
			if (distance > 0) {
				distance = 0;
			}
			_newPosition.y = offset.y + distance;
			body.localPosition = _newPosition;
		} else if (type == 1) {
			if (distance > 0) {
				distance = 0;
			}
			_newPosition.x = offset.x + distance;
			body.localPosition = _newPosition;
		}
	}

	void Default_Mech() {

	}

	/// <summary>
	/// Runs every frame while active: lowers the body 33 units per second until y is at or below
	/// 0.2, then snaps y to 0 and locks once. From y 10 this takes about 0.3 seconds.
	/// </summary>
	void Type_Up_Mech() {
		
		Vector3 _newPosition = new Vector3(body.localPosition.x, body.localPosition.y, body.localPosition.z);

		if (body.localPosition.y > 0.2) {
			_newPosition.y -= (segmentSpeed * Time.deltaTime);
			body.localPosition = _newPosition;
		} else {
			// The COMPLETE check limits the flash, lock prefab, collider shutdown and sound to one
			// run, although this branch is reached on every later frame.
			if (currentState != SEGMENT_STATE.COMPLETE) {
				_newPosition.y = 0f;
				body.localPosition = _newPosition;

				currentState = SEGMENT_STATE.COMPLETE;
				ColorFlash(0);
				LockFlash();
				if (railOutFXObject && railOutFXObject.activeSelf) {
					railOutFXObject.SetActive(false);
				}
				if (railOutTrailFXObject && railOutTrailFXObject.activeSelf) {
					railOutTrailFXObject.SetActive(false);
				}
				if (trackCollider) {
					trackCollider.SetActive(false);
				}
				if (touchCollider) {
					touchCollider.SetActive(false);
				}
				SoundController.instance.PlaySound("railLock", 1f, 1);
			}
		} 
	}

	/// <summary>
	/// Mirror of Type_Up_Mech for a lowered body: rises until y reaches -1.5, then snaps y to 0 and
	/// locks once; from -10 that takes about 0.26 seconds.
	/// </summary>
	void Type_Down_Mech() {
		
		Vector3 _newPosition = new Vector3(body.localPosition.x, body.localPosition.y, body.localPosition.z);

		if (body.localPosition.y < -1.5f) {
			_newPosition.y += (segmentSpeed * Time.deltaTime);
			body.localPosition = _newPosition;
		} else {
			if (currentState != SEGMENT_STATE.COMPLETE) {
				_newPosition.y = 0f;
				body.localPosition = _newPosition;

				currentState = SEGMENT_STATE.COMPLETE;
				ColorFlash(0);
				LockFlash();
				if (railOutFXObject && railOutFXObject.activeSelf) {
					railOutFXObject.SetActive(false);
				}
				if (railOutTrailFXObject && railOutTrailFXObject.activeSelf) {
					railOutTrailFXObject.SetActive(false);
				}
				if (trackCollider) {
					trackCollider.SetActive(false);
				}
				if (touchCollider) {
					touchCollider.SetActive(false);
				}
				SoundController.instance.PlaySound("railLock", 1f, 1);
			}
		} 

	}

	/// <summary>
	/// Same pattern on the x axis: slides right until x reaches -1.5, then snaps x to offset.x
	/// rather than 0 and locks once.
	/// </summary>
	void Type_Out_Mech() {
		
		Vector3 _newPosition = new Vector3(body.localPosition.x, body.localPosition.y, body.localPosition.z);

		if (body.transform.localPosition.x < -1.5f) {
			_newPosition.x += (segmentSpeed * Time.deltaTime);
			body.localPosition = _newPosition;
		} else {
			if (currentState != SEGMENT_STATE.COMPLETE) {
				_newPosition.x = offset.x;
				body.localPosition = _newPosition;

				currentState = SEGMENT_STATE.COMPLETE;
				ColorFlash(0);
				LockFlash();
				if (railOutFXObject && railOutFXObject.activeSelf) {
					railOutFXObject.SetActive(false);
				}
				if (railOutTrailFXObject && railOutTrailFXObject.activeSelf) {
					railOutTrailFXObject.SetActive(false);
				}
				if (trackCollider) {
					trackCollider.SetActive(false);
				}
				if (touchCollider) {
					touchCollider.SetActive(false);
				}
				SoundController.instance.PlaySound("railLock", 1f, 1);
			}
		} 
	}

	public int GetType() {
		return type;
	}

	public int GetSize() {
		return floorSize;
	}

	/// <summary>
	/// Only stores the values; distance and body pose follow them at the next Restart.
	/// </summary>
	public void SetSegInfo(int type, int size) {
		this.type = type;
		this.floorSize = size;
	}

	/// <summary>
	/// Sets distance for a rail's opened or closed state; types outside 1–3 keep their current
	/// distance.
	/// </summary>
	private void Open(bool isOpen) {
		switch (type) {
			case 3:
				if (isOpen) {
					distance = distanceOut;
				} else {
					distance = 0;
				}
			break;
			case 2:
				if (isOpen) {
					distance = distanceOut * -1;
				} else {
					distance = 0;
				}
			break;
			case 1:
				if (isOpen) {
					distance = distanceOut * -1;
				} else {
					distance = 0;
				}
			break;
			default:
			break;
		}
	}

	/// <summary>
	/// Order matters: Open sets distance, the body returns to its Awake pose, SetPosition shifts it
	/// out, and RailCheck re-marks crate and spring segments COMPLETE after the IDLE reset above.
	/// </summary>
	public void Restart() {
		currentState = SEGMENT_STATE.IDLE;

		isSwiped = false;
		isUp = false;
		isDown = false;
		isSwiped2 = false;
		isRight = false;
		allow = false;

		Open (true);
		body.localPosition = startPosition;
		SetPosition();
		RailCheck();

		// Rail types get their colliders and idle FX back; crates reappear with touch disabled;
		// spring blades and tap gates reset their own parts.
		switch (type) {
			case 1:
			case 2:
			case 3:
				if (trackCollider) {
					trackCollider.SetActive(true);
				}
				if (touchCollider) {
					touchCollider.SetActive(true);
				}
				if (railOutFXObject && !railOutFXObject.activeSelf) {
					railOutFXObject.SetActive(true);
				}
				if (railOutTrailFXObject && railOutTrailFXObject.activeSelf) {
					railOutTrailFXObject.SetActive(false);
				}
			break;
			case 4:
				if (crateObject) {
					crateObject.SetActive(true);
				}
				if (crateCollision) {
					crateCollision.SetActive(true);
				}
				if (touchCollider) {
					touchCollider.SetActive(false);
				}
			break;
			case 5:
				if (springBladeObject) {
					springBladeObject.ResetPosition();
				}
			break;
			case 6:
			break;
			case 7:
				if (tapGateObject) {
					tapGateObject.Reset();
				}
			break;
			default:
			break;
		}
		

		if (floorCount) {
			floorCount.Reset();
		}
		if (crateEffects) {
			crateEffects.SetActive(false);
		}
		if (crateAnimation) {
			ResetCrateAnimation();
		}
	}

	/// <summary>
	/// Samples the destroy clip at time 0 with full weight to pose the crate on its first frame,
	/// then disables the state so it does not keep playing. It also hides and rewinds the crate FX,
	/// so crateFXObject and crateFXImageSeq must be set whenever crateAnimation is.
	/// </summary>
	void ResetCrateAnimation() {
		crateAnimation[crateAnimationDestroy].time = 0;
		crateAnimation[crateAnimationDestroy].enabled = true;
		crateAnimation[crateAnimationDestroy].weight = 1;
		crateAnimation.Sample();
		crateAnimation[crateAnimationDestroy].enabled = false;

		crateFXObject.SetActive(false);
		crateFXImageSeq.Reset();
	}

	void RailCheck() {

		if (type == 4 || type == 5) {
			currentState = SEGMENT_STATE.COMPLETE;
		}
	}

	public void StartRipple() {
		GameFloor.instance.StartRipple(floorID);
	}

	public void ShowEffects() {
		if (crateEffects) {
			crateEffects.SetActive(true);
		}
		if (crateObject) {
			crateObject.SetActive(false);
		}
	}

	public void ShowAnimation() {
		if (crateAnimation) {
			ResetCrateAnimation();
			crateAnimation.Play(crateAnimationDestroy);
			crateFXObject.SetActive(true);
			crateFXImageSeq.Play();
		}
	}

	public void ReturnColor() {
		if (colorTargetMesh) {
			Color oldColor = colorTargetMesh.material.GetColor(colorAddName);
			FadeToColor(colorTargetMesh, oldColor, Color.black, 0.3f, 0f);
		}
	}

	public void ColorFlash(float _delay = 0f) {
		if (colorTargetMesh) {
			FadeToColor(colorTargetMesh, Color.blue, Color.black, 0.3f, _delay);
		}
	}

	void LockFlash() {
		// Loads the lock prefab from Resources on each call and parents the new instance to this
		// segment at its position and rotation.
		Object lockPrefab = Resources.Load("Prefabs/RailLockPrefab");
		Instantiate(lockPrefab, transform.position, transform.rotation, transform);
	}

	/// <summary>
	/// Kills any running color tween so only one drives the additive color, sets the start color at
	/// once, then tweens to the target after the delay; a negative delay counts as 0.
	/// </summary>
	public void FadeToColor(MeshRenderer mesh, Color _currentColor, Color _targetColor, float _fadeTime, float _delay = 0) {
		if (_delay < 0) {
			_delay = 0f;
		}

		if (colorTween != null) {
			colorTween.Kill();
		}
		mesh.material.SetColor(colorAddName, _currentColor);
		colorTween = mesh.material.DOColor(_targetColor, colorAddName, _fadeTime).SetDelay(_delay);
	}
}
