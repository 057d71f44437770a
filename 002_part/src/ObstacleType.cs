/*
 * Tags an obstacle with a type and sets the read-only knockback flag from it once, in Awake: true
 * for spring patches and mini blades, false otherwise.
 */
using UnityEngine;

public class ObstacleType : MonoBehaviour {

	public OBSTACLE_TYPE obType;
	private bool _knockback = false;
	public bool knockback{get{return _knockback;}}

	private void Awake()
	{
		switch (obType)
        {
            case(OBSTACLE_TYPE.NONE):
			case(OBSTACLE_TYPE.CRATE):
			case(OBSTACLE_TYPE.TAP_GATE):
                _knockback = false;
                break;
			case(OBSTACLE_TYPE.SPRING_PATCH):
            case(OBSTACLE_TYPE.MINI_BLADE):
                _knockback = true;
                break;
		}
	}

	public enum OBSTACLE_TYPE
	{
		NONE,
		CRATE,
		SPRING_PATCH,
		MINI_BLADE,
		TAP_GATE
	}
}
