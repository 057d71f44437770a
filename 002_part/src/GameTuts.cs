/*
 * Tutorial identifiers passed to the tutorial screen, with NONE first.
 */
using UnityEngine;

public class GameTuts {

    public enum TUTORIAL
    {
        NONE,
        SPROCKET,
        CRATE,
        RAIL,
        SPRING,
        TAP_GATE
    }
}
