/*
 * Drag-scrolled column of blades that wraps vertically and hides blades outside a visible band.
 * Each frame CheckInput reads the stage touch. While the group is held, it adds the previous minus
 * the current vertical tap distance to scrollSpeed, and on release it switches to SCROLL. Update
 * then brakes the speed and moves every blade, and falls back to IDLE once the speed is near zero.
 * Scroll keeps each blade between the low and top limits by wrapping it, and it toggles only the
 * blades that began active.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniBlade : MonoBehaviour {
    public BLADE_STATE currentState;
    public GameStage stage;
    public bool debugScroll;
	public GameObject bladeFrame;

	public List<GameObject> blades;
	public bool[] bladesStartOff;

	public float scrollSpeed = 10f;
    private float maxScrollSpeed = 100f;
	public float scrollBrakeRate = 5f;
	private Vector3 wrapDistance;

    private float scrollThreshold = 0.1f;
    private float topLimit = 53f;
	private float lowLimit = -19f;
	private float topHide = 38f;
	private float bottomHide = -4f;
    public Collider interactCollider;
	public float dragDistance;
    private float dragScale = 1f;

	private void Awake()
    {
        // The random numeric suffix makes the name distinct, because taps are matched by comparing
        // it with the hit object's parent name.
        name = name + Random.Range(100,5000);
        bladesStartOff = new bool[blades.Count];
		for(int i = 0; i < blades.Count; ++i)
        {
            GameObject b = blades[i];
            bladesStartOff[i] = b.activeSelf; //<-- store whether its prefab state is awake or asleep
        }
		// Applies the hide rules to the starting positions without moving anything.
		Scroll (0f);
	}

	void Start () {
        stage = MainGame.instance.GetGameStage();
		dragDistance = 0f;
		// The wrap span is the full scroll range, 53 - (-19) = 72 units.
		wrapDistance = new Vector3 (0f, topLimit - lowLimit, 0f);
	}
	
    void Update()
    {
        CheckInput();

        if(currentState == BLADE_STATE.IDLE)
        {
        }
        else if (currentState == BLADE_STATE.DRAG)
        {
            Brake();
            Scroll(scrollSpeed);
        }
        else if (currentState == BLADE_STATE.SCROLL)
        {
            Brake();
            Scroll(scrollSpeed);

            // With the default threshold, the state drops to IDLE once speed is strictly between
            // -0.1 and 0.1.
            if(scrollSpeed > -scrollThreshold && scrollSpeed < scrollThreshold)
            {
                currentState = BLADE_STATE.IDLE;
            }
        }

        if(debugScroll)
        {
            Scroll(scrollSpeed);
        }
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
                if (hitObject.parent && name == hitObject.parent.name)
                {
                    tap = true;
                    currentState = BLADE_STATE.DRAG;

                    // Moving from a stored distance of 0 to a y tap distance of 5 gives dragDiff
                    // -5, which lowers scrollSpeed by 5.
                    float dragDiff = dragDistance - touchInfo.GetTapDistance().y;
                    dragDistance = touchInfo.GetTapDistance().y;
                    Debug.Log("MiniBlade " + name + " >> dragDistance: " + dragDistance + " , touchInfo.GetTapDistance().y: " + touchInfo.GetTapDistance().y + " , dragDiff: " + dragDiff);

                    scrollSpeed += dragDiff;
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

        if(!tap)
        {
            if (currentState == BLADE_STATE.DRAG)
            {
                currentState = BLADE_STATE.SCROLL;
                // Clearing dragDistance makes the next drag measure its first difference from
                // zero.
                dragDistance = 0f;
            }
        }
    }

    private void Brake()
    {
        // Decay is exponential and scaled by frame time: speed 10, rate 5 and deltaTime 0.02 give
        // 10 - 1 = 9.
        scrollSpeed -= scrollSpeed * scrollBrakeRate * Time.deltaTime;
    }

    void Scroll(float speed)
    {
        Vector3 move = new Vector3(0f, speed, 0f);

		for (int i = 0; i < blades.Count; ++i) 
        {
			Transform b = blades [i].transform;

            if(b == null)
            {
                continue;
            }

			b.localPosition += move * Time.deltaTime;

			//create vertical wrap	
			if (b.localPosition.y > topLimit) {
				// A blade at y 55 passes the top limit of 53 and is moved down by 72 to -17, and
				// the low side mirrors this.
				b.localPosition -= wrapDistance;
			} else if (b.localPosition.y < lowLimit) {
				b.localPosition += wrapDistance;
			}

			//create hide nodes
			if (bladesStartOff [i] == true) {
				// Only blades that started active are switched: they are shown strictly between y
				// -4 and 38 and hidden outside that band.
				if (b.gameObject.activeSelf == false) { //<-- is blade asleep
					if (b.localPosition.y < topHide) {
						if (b.localPosition.y > bottomHide) {
							b.gameObject.SetActive (true);
						}
					}
				} else { //<-- is blade awake
					if (b.localPosition.y > topHide) {
						b.gameObject.SetActive (false);
					} else if (b.localPosition.y < bottomHide) {
						b.gameObject.SetActive (false);
					}
				}
			}

		}
}

	public enum BLADE_STATE
	{
		IDLE,
		DRAG,
		SCROLL
	}
}
