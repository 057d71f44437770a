/*
 * Holds the player's saved progress in PlayerPrefs and mirrors it in static fields: the highest
 * level reached, which levels were finished perfectly and which tutorials were seen. LoadGameData
 * fills the fields from the stored keys. The three save methods change a field and then write the
 * same key form straight to PlayerPrefs, so fields and storage stay in step. Nothing here ever
 * lowers the level or clears a flag.
 */
using UnityEngine;

/// <summary>
/// The player's saved progress: the level reached, the perfect levels and the tutorials seen, kept
/// in PlayerPrefs.
/// </summary>
public static class GameProgress {

	private const string KEY_LEVEL = "levelProgress";
	private const string KEY_PERFECT = "perfectLevel";
	private const string KEY_TUTORIAL = "tutorialViewed";

	/// <summary>
	/// Stays 1 until LoadGameData runs, so a fresh install starts at level 1.
	/// </summary>
	private static int levelProgress = 1;

	public static bool perfectLevel1 = false;
	public static bool perfectLevel2 = false;
	public static bool perfectLevel3 = false;
	public static bool perfectLevel4 = false;
	public static bool perfectLevel5 = false;
	public static bool perfectLevel6 = false;
	public static bool perfectLevel7 = false;
	public static bool perfectLevel8 = false;
	public static bool perfectLevel9 = false;

	public static bool tutorialViewedSprocket = false;
	public static bool tutorialViewedCrate = false;
	public static bool tutorialViewedRail = false;
	public static bool tutorialViewedSpring = false;
	public static bool tutorialViewedTapGate = false;

	public static void LoadGameData () {
		levelProgress = PlayerPrefs.GetInt(KEY_LEVEL, 1);

		// Keys are the prefix plus the digit, e.g. "perfectLevel3". A missing key reads as 0, so
		// an unsaved level loads as false.
		perfectLevel1 = PlayerPrefs.GetInt(KEY_PERFECT + 1) == 1;
		perfectLevel2 = PlayerPrefs.GetInt(KEY_PERFECT + 2) == 1;
		perfectLevel3 = PlayerPrefs.GetInt(KEY_PERFECT + 3) == 1;
		perfectLevel4 = PlayerPrefs.GetInt(KEY_PERFECT + 4) == 1;
		perfectLevel5 = PlayerPrefs.GetInt(KEY_PERFECT + 5) == 1;
		perfectLevel6 = PlayerPrefs.GetInt(KEY_PERFECT + 6) == 1;
		perfectLevel7 = PlayerPrefs.GetInt(KEY_PERFECT + 7) == 1;
		perfectLevel8 = PlayerPrefs.GetInt(KEY_PERFECT + 8) == 1;
		perfectLevel9 = PlayerPrefs.GetInt(KEY_PERFECT + 9) == 1;

		// Concatenating an enum appends its member name, so each tutorial has its own key built
		// from KEY_TUTORIAL and the enum name.
		tutorialViewedSprocket = PlayerPrefs.GetInt(KEY_TUTORIAL + GameTuts.TUTORIAL.SPROCKET) == 1;
		tutorialViewedCrate = PlayerPrefs.GetInt(KEY_TUTORIAL + GameTuts.TUTORIAL.CRATE) == 1;
		tutorialViewedRail = PlayerPrefs.GetInt(KEY_TUTORIAL + GameTuts.TUTORIAL.RAIL) == 1;
		tutorialViewedSpring = PlayerPrefs.GetInt(KEY_TUTORIAL + GameTuts.TUTORIAL.SPRING) == 1;
		tutorialViewedTapGate = PlayerPrefs.GetInt(KEY_TUTORIAL + GameTuts.TUTORIAL.TAP_GATE) == 1;
	}

	public static int GetLevelProgress () {
		return levelProgress;
	}

	/// <summary>
	/// Only a level higher than the one reached is kept.
	/// </summary>
	public static void SaveGameProgress (int level) {
		// Progress only moves up. Passing the current level or a lower one writes nothing, so
		// replaying an early stage cannot undo the progress already reached.
		if (level > levelProgress) {
			levelProgress = level;
			PlayerPrefs.SetInt(KEY_LEVEL, levelProgress);
			PlayerPrefs.Save();
		}
	}

	public static void SavePerfectScore (int stage) {
		// Only stages 1 to 9 have a flag. Any other number returns before anything is written.
		switch (stage) {
			case 1: perfectLevel1 = true; break;
			case 2: perfectLevel2 = true; break;
			case 3: perfectLevel3 = true; break;
			case 4: perfectLevel4 = true; break;
			case 5: perfectLevel5 = true; break;
			case 6: perfectLevel6 = true; break;
			case 7: perfectLevel7 = true; break;
			case 8: perfectLevel8 = true; break;
			case 9: perfectLevel9 = true; break;
			default: return;
		}
		// This key matches the one LoadGameData reads, so the flag survives a restart.
		PlayerPrefs.SetInt(KEY_PERFECT + stage, 1);
		PlayerPrefs.Save();
	}

	public static void SaveTutorial (GameTuts.TUTORIAL tutType) {
		switch (tutType) {
			case GameTuts.TUTORIAL.SPROCKET: tutorialViewedSprocket = true; break;
			case GameTuts.TUTORIAL.CRATE: tutorialViewedCrate = true; break;
			case GameTuts.TUTORIAL.RAIL: tutorialViewedRail = true; break;
			case GameTuts.TUTORIAL.SPRING: tutorialViewedSpring = true; break;
			case GameTuts.TUTORIAL.TAP_GATE: tutorialViewedTapGate = true; break;
			// An enum value without a flag field is not stored.
			default: return;
		}
		PlayerPrefs.SetInt(KEY_TUTORIAL + tutType, 1);
		PlayerPrefs.Save();
	}
}
