/*
 * Holds the scene names, layer numbers, score values and analytics event names that scripts read
 * by name, plus one static field that carries a title-screen target across a scene load. MainGame
 * reads SCENE_TITLE, STAGE_COUNT (9 stages) and the tracking names, and GameStageLoader maps stage
 * numbers onto the SCENE_LEVEL_ constants.
 */
using UnityEngine;

public class Constants : MonoBehaviour {
	// Scene names
	public const string SCENE_MAIN = "MainSolarGrid";
	public const string SCENE_TITLE = "TitleMenu";
	/// <summary>
	/// GameStageLoader.LoadStage picks one of these by stage number, and each string must match a
	/// scene name in the build for SceneManager.LoadScene to find it.
	/// </summary>
	public const string SCENE_LEVEL_01 = "stg_HC_monorail_lev_1";
	public const string SCENE_LEVEL_02 = "stg_HC_monorail_lev_2";
	public const string SCENE_LEVEL_03 = "stg_HC_monorail_lev_3";
	public const string SCENE_LEVEL_04 = "stg_HC_monorail_lev_4";
	public const string SCENE_LEVEL_05 = "stg_HC_monorail_lev_5";
	public const string SCENE_LEVEL_06 = "stg_HC_monorail_lev_6";
	public const string SCENE_LEVEL_07 = "stg_HC_monorail_lev_7";
	public const string SCENE_LEVEL_08 = "stg_HC_monorail_lev_8";
	public const string SCENE_LEVEL_09 = "stg_HC_monorail_lev_9";
	public const string SCENE_LEVEL_10 = "stg_HC_monorail_lev_1";
	public const string SCENE_LEVEL_11 = "stg_HC_monorail_lev_1";
	public const string SCENE_LEVEL_12 = "stg_HC_monorail_lev_1";
	public const string SCENE_LEVEL_13 = "stg_HC_monorail_lev_1";
	public const string SCENE_LEVEL_14 = "stg_HC_monorail_lev_1";
	public const string SCENE_LEVEL_15 = "stg_HC_monorail_lev_1";

	// Layer IDs
	public const int LAYER_RAIL = 15;
	public const int LAYER_OBSTACLE = 16;
	public const int LAYER_COLLECT = 17;
	public const int LAYER_TOUCH = 18;

	// Misc.
	public const int STAGE_COUNT = 9;

	// Scores
	public const int SCORE_RAIL_BASIC = 10;
	/// <summary>
	/// SCORE_DAMAGE is the only negative value; if it is passed to MainGame.AddToScore, the running
	/// total is clamped at zero, so a score of 100 drops to 0 rather than -50.
	/// </summary>
	public const int SCORE_RAIL_SNAP = 100;
	public const int SCORE_SPROCKET = 250;
	public const int SCORE_CRATE = 350;
	public const int SCORE_SPRINGBLADE = 500;
	public const int SCORE_TAPGATE = 500;
	public const int SCORE_DAMAGE = -150;

	//Tracking Names
	public const string T_SCREEN_SPLASH = "screenSplash";
	public const string T_SCREEN_TITLE = "screenTitle";
	public const string T_SCREEN_LEVELSELECT = "screenLevelSelect";
	public const string T_SCREEN_CREDITS = "screenLevelCredits";

	/// <summary>
	/// These are event names for Analytics.CustomEvent; MainGame sends gameStart, gamePause,
	/// gameRetry, gameOver and levelComplete, each with a level key such as "level3".
	/// </summary>
	public const string T_SELECT_STAGE = "selectStage";
	public const string T_GAME_START = "gameStart";
	public const string T_GAME_OVER = "gameOver";
	public const string T_GAME_PAUSE = "gamePause";
	public const string T_GAME_RETRY = "gameRetry";
	public const string T_MUTE_TOGGLE = "muteToggle";
	public const string T_LEVEL_COMPLETE = "levelComplete";
	public const string T_LEVEL_PERFECT = "levelPerfect";
	public const string T_GAME_COMPLETE = "gameComplete";

	//Temp. Values
	public enum TITLE_TRANSITION {
		DEFAULT,
		TITLE,
		STAGE_SELECT,
		CREDITS
	}
    /// <summary>
    /// Being static, it outlives scene loads: MainGame sets TITLE or STAGE_SELECT just before
    /// loading SCENE_TITLE, and until then it holds DEFAULT.
    /// </summary>
    public static TITLE_TRANSITION titleTransition = TITLE_TRANSITION.DEFAULT;
}
