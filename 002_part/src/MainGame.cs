/*
 * Runs one stage of play. It starts the stage (after an ad if one is ready), tracks score, power
 * and sprockets, and moves on to game over, level complete, the title or the next stage. Start
 * calls GameStartWithAds, which either shows an ad and starts play from the ad callback, or calls
 * GameStart at once. Win and loss arrive as GameWinStart/GameWin and GameLoseStart/GameLose calls,
 * which hide the HUD and then set the state, show the result screen, stop music and send an
 * analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using DG.Tweening;

public class MainGame : MonoBehaviour {

	public enum GAME_STATE{
		PLAYING,
		GAME_LOST,
		GAME_WON
	}

	/// <summary>
	/// Set by the first MainGame to run Awake; a later instance leaves it unchanged.
	/// </summary>
	public static MainGame instance;

	public FadeSprite blackFade;

	public GameFloor gameFloor;
    public GameStage gameStage;
    public Camera gameCamera;
	public CamMount camMount;
	private GAME_STATE currentGameState;
	private GameStageLoader gameStageLoader;

	public int stageNum = 1;
	private int gameScore = 0;
	private int sprocketCount = 0;
	/// <summary>
	/// AddSprocketToTotal raises sprocketTotal and nothing here resets it, while GameStart zeroes
	/// sprocketCount. sprocketPerc divides the two: 3 of 12 sends 0.25, and a total of 0 gives NaN
	/// or infinity.
	/// </summary>
	private int sprocketTotal = 0;

	private int playerPowerDefault = 100;
	/// <summary>
	/// Power stays between 0 and playerPowerDefault. HealPlayer and DamagePlayer clamp to that
	/// range, and GameStart refills it.
	/// </summary>
	private int playerPower = 100;

	public GAME_STATE gameState{
		get { return currentGameState;}
	}
	
	void Awake(){
        // Initialises DOTween before any tween here; the exit methods depend on
        // DOVirtual.DelayedCall.
        DG.Tweening.DOTween.Init();

		if (instance == null){
			instance = this;
        }

        if (gameFloor)
        {
            gameFloor.gameObject.SetActive(true);
        }

        if (gameStage)
        {
            gameStage.gameObject.SetActive(true);
        }

        // Enable acting as a loading singleton
        gameStageLoader = gameObject.AddComponent<GameStageLoader>();

    }

	// Use this for initialization
	void Start () {
		// Load the audio controller
		SoundController.GetSoundController();
		
		GameStartWithAds();

		// Fire off a custom analytics event for the game start
		Dictionary<string, object> data = new Dictionary<string, object>{
			{"level", "level"+stageNum.ToString() }
		};
		Analytics.CustomEvent(Constants.T_GAME_START, data);
	}

	private void GameStartWithAds(){
		bool showAd = false;
		// If an ad is ready, it is shown and play waits behind a black countdown screen until
		// HandleAdComplete runs; otherwise play starts at once.
		if (Advertisement.IsReady())
		{
			showAd = true;
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleAdComplete;
			Advertisement.Show(options);
		}

		if (showAd == false)
		{
			GameStart();
		}
		else
		{
			GameScreens.instance.screenGameCountdown.ShowBlack();
		}

	}

	private void HandleAdComplete(ShowResult result)
	{
		// Every ad result (finished, skipped or failed) leads the same way: hide the black screen
		// and start the game.
		switch (result)
		{
			case ShowResult.Finished:
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
		}

		GameScreens.instance.screenGameCountdown.Hide();

		GameStart();
	}

	// ------------------------------------------------------------------------
	// Game Control
	public GameStage GetGameStage(){
        return gameStage;
	}

	public GameFloor GetGameFloor(){
		return gameFloor;
	}

	public MainRobotControls GetRobot(){
		return gameStage.GetRobot();
	}

	public int GetScore(){
		return gameScore;
	}

	public int GetStageNum(){
		return stageNum;
	}

	public int GetSprocketsCollected(){
		return sprocketCount;
	}

	public int GetSprocketsTotal(){
		return sprocketTotal;
	}

	// ------------------------------------------------------------------------
	// Game Pausing
	public void PauseGame(){
		GameScreens.instance.ShowScreenPause();
		GameStage.instance.PauseGame();
		SoundController.instance.PauseMusic();

		Dictionary<string, object> data = new Dictionary<string, object>{
			{"level", "level"+stageNum.ToString() },
			{"sprocketCount", sprocketCount},
			{"sprocketPerc", (float)sprocketCount / sprocketTotal},
			{"playerLife", playerPower}
		};
		Analytics.CustomEvent(Constants.T_GAME_PAUSE, data);
	}

	public void ResumeGame () {
		GameScreens.instance.ShowScreenHud();
		GameStage.instance.UnPauseGame ();
		SoundController.instance.ResumeMusic();
	}

	/// <summary>
	/// Shows a tutorial only while its GameProgress viewed flag is false, pausing the stage and
	/// music and recording the view through SaveTutorial. Types not listed in the switch are never
	/// shown.
	/// </summary>
	public void ShowTutorial(GameTuts.TUTORIAL tutType){
		bool showTut = false;

		switch(tutType){
			case GameTuts.TUTORIAL.SPROCKET:
				if (GameProgress.tutorialViewedSprocket == false){
					showTut = true;
				}
				break;
			case GameTuts.TUTORIAL.CRATE:
				if (GameProgress.tutorialViewedCrate == false){
					showTut = true;
				}
				break;
			case GameTuts.TUTORIAL.RAIL:
				if (GameProgress.tutorialViewedRail == false){
					showTut = true;
				}
				break;
			case GameTuts.TUTORIAL.SPRING:
				if (GameProgress.tutorialViewedSpring == false){
					showTut = true;
				}
				break;
			case GameTuts.TUTORIAL.TAP_GATE:
				if (GameProgress.tutorialViewedTapGate == false){
					showTut = true;
				}
				break;
		}

		if (showTut == true){
			GameScreens.instance.ShowScreenTutorial(tutType);
			GameStage.instance.PauseGame();
			SoundController.instance.PauseMusic();
			GameProgress.SaveTutorial(tutType);
		}
	}

	// ------------------------------------------------------------------------
	// Game Flow
	public void RestartLevel(){

		// The retry event is sent first, so it carries this attempt's values before GameStart
		// zeroes them.
		Dictionary<string, object> data = new Dictionary<string, object>{
			{"level", "level"+stageNum.ToString() },
			{"sprocketCount", sprocketCount},
			{"sprocketPerc", (float)sprocketCount / sprocketTotal},
			{"playerLife", playerPower}
		};
		Analytics.CustomEvent(Constants.T_GAME_RETRY, data);

		GameStage.instance.RestartGame();
		camMount.ResetCamera();
		SoundController.instance.StopMusic();
		GameStartWithAds();
	}

	public void ExitToTitle(){
		Constants.titleTransition = Constants.TITLE_TRANSITION.TITLE;
		// The scene load waits 0.6 s, just past the 0.5 s fade, so the screen is black when
		// SCENE_TITLE loads.
		blackFade.FadeOut(0.5f);
		DOVirtual.DelayedCall(0.6f, OnExitToTitleComplete);
	}

	private void OnExitToTitleComplete(){
		SceneManager.LoadScene(Constants.SCENE_TITLE);
	}

	public void ExitToLevelSelect(){
		Constants.titleTransition = Constants.TITLE_TRANSITION.STAGE_SELECT;
		blackFade.FadeOut(0.5f);
		DOVirtual.DelayedCall(0.6f, OnExitToLevelSelectComplete);
	}

	/// <summary>
	/// Loads the same scene as ExitToTitle; only titleTransition differs.
	/// </summary>
	private void OnExitToLevelSelectComplete(){
		SceneManager.LoadScene(Constants.SCENE_TITLE);
	}

	public void GoToNextStage(){
		int nextStage = 1;
		// With STAGE_COUNT at 9, stage 9 or higher shows the game-complete screen and loads
		// nothing; stage 4 loads stage 5 after the fade.
		if (stageNum >= Constants.STAGE_COUNT){
			// GAME OVER
			GameScreens.instance.screenGameLevelComplete.ShowGameComplete();
			return;
		} else {
			nextStage = stageNum + 1;
		}

		blackFade.FadeOut(0.5f);
		// The lambda captures nextStage and loads it 0.6 s later through the GameStageLoader added
		// in Awake.
		DOVirtual.DelayedCall(0.6f, () => {
			gameStageLoader.LoadStage(nextStage);
		});
	}

	public void GameStart () {
		// Resets the per-attempt values; sprocketTotal is left as counted.
		currentGameState = GAME_STATE.PLAYING;
		playerPower = playerPowerDefault;
		gameScore = 0;
		sprocketCount = 0;

		// Reset Touch Input
		GameStage.instance.touchInfo.Reset();

		GameScreens.instance.ShowCountDown();
		camMount.StartCamMount();
		GetRobot().SetReady(true);

		GameScreens.instance.screenGameHud.SetSprocketCount(sprocketCount);
		GameScreens.instance.screenGameHud.SetScoreText(gameScore);
		GameScreens.instance.screenGameHud.SetPowerMax ();

		SoundController.instance.PlayMusic("game");
	}

	public void AddSprocketToTotal(){
		sprocketTotal ++;
	}

	public void GameLoseStart () {
		GameScreens.instance.HideScreenHud();
	}

	public void GameLose () {
		currentGameState = GAME_STATE.GAME_LOST;
		GameScreens.instance.ShowScreenGameOver();
		SoundController.instance.StopMusic();

		// Unlike the pause, retry and complete events, the game-over event has no playerLife.
		Dictionary<string, object> data = new Dictionary<string, object>{
			{"level", "level"+stageNum.ToString() },
			{"sprocketCount", sprocketCount},
			{"sprocketPerc", (float)sprocketCount / sprocketTotal}
		};
		Analytics.CustomEvent(Constants.T_GAME_OVER, data);
	}

	public void GameWinStart () {
		GameScreens.instance.HideScreenHud();
	}

	public void GameWin () {
		currentGameState = GAME_STATE.GAME_WON;
		GameScreens.instance.ShowScreenLevelComplete();
		SoundController.instance.StopMusic();

		// Save Progress
		if (stageNum <= Constants.STAGE_COUNT){
			GameProgress.SaveGameProgress(stageNum+1);
		}

		Dictionary<string, object> data = new Dictionary<string, object>{
			{"level", "level"+stageNum.ToString() },
			{"sprocketCount", sprocketCount},
			{"sprocketPerc", (float)sprocketCount / sprocketTotal},
			{"playerLife", playerPower}
		};
		Analytics.CustomEvent(Constants.T_LEVEL_COMPLETE, data);
	}

	public int HealPlayer (int health){
		playerPower += health;
		// Healing clamps at the default: 80 power plus 50 gives 100, not 130.
		if (playerPower > playerPowerDefault){
			playerPower = playerPowerDefault;
		}

		GameScreens.instance.screenGameHud.SetPowerPerc(playerPower);

		return playerPower;
	}

	public int DamagePlayer (int damage){
		playerPower -= damage;
		// Damage stops at 0: 30 power minus 50 gives 0, and the returned value lets the caller see
		// the new power.
		if (playerPower < 0){
			playerPower = 0;
		}
		GameScreens.instance.screenGameHud.SetPowerPerc(playerPower);

		return playerPower;
	}

	public void CollectSprocket () {
		sprocketCount ++;

		GameScreens.instance.screenGameHud.SetSprocketCount(sprocketCount);
	}

	public void AddToScore (int points) {
		gameScore += points;
		// The score never goes below zero: 100 plus -150 gives 0.
		if (gameScore < 0){
			gameScore = 0;
		}

		GameScreens.instance.screenGameHud.SetScoreText(gameScore);
	}
}
