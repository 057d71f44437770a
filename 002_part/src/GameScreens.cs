/*
 * Central switch for the in-game UI screens, reached through a static instance. Each Show method
 * hides the screens that should not overlap and shows one. The flow runs from the countdown to the
 * HUD through CountdownComplete. Pause, level-complete, game-over and tutorial screens are swapped
 * in from there. Tap-spot and damage-flash calls pass straight through to the FX screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameScreens : MonoBehaviour
{
    public static GameScreens instance;
    
    public ScreenGameCountdown screenGameCountdown;
    public ScreenGameHud screenGameHud;
    public ScreenGameFX screenGameFX;
    public ScreenGamePause screenGamePause;
    public ScreenGameLevelComplete screenGameLevelComplete;
    public ScreenGameTuts screenGameTuts;

    private void Awake()
    {
        // Only the first instance to wake is kept, so a later copy leaves the static reference
        // pointing at the first.
        if (instance == null)
            instance = this;

        screenGameHud.gameObject.SetActive(true);
    }

    void Start()
    {
        
    }

    public void ShowCountDown()
    {
        screenGameCountdown.Show();
        screenGameHud.Hide();
        screenGamePause.Hide();
        screenGameLevelComplete.Hide();
        screenGameTuts.Hide();
    }

    public void CountdownComplete()
    {
        ShowScreenHud();
    }

    public void HideScreenHud()
    {
        screenGameHud.Hide();
    }

    public void ShowScreenHud()
    {
        screenGameCountdown.Hide();
        screenGameHud.Show();
        screenGamePause.Hide();
        screenGameLevelComplete.Hide();
        screenGameTuts.Hide();
    }

    public void ShowScreenPause()
    {
        // The countdown screen is left as it is here, unlike in ShowScreenHud.
        screenGameHud.Hide();
        screenGamePause.Show();
        screenGameLevelComplete.Hide();
        screenGameTuts.Hide();
    }

    public void ShowScreenLevelComplete()
    {
        screenGameHud.Hide();
        screenGamePause.Hide();
        screenGameLevelComplete.ShowLevelComplete();
        screenGameTuts.Hide();
    }

    public void ShowScreenGameOver()
    {
        screenGameHud.Hide();
        screenGamePause.Hide();
        screenGameLevelComplete.ShowGameOver();
        screenGameTuts.Hide();
    }

    /// <summary>
    /// Pause and countdown screens keep their current state.
    /// </summary>
    public void ShowScreenTutorial(GameTuts.TUTORIAL tut)
    {
        screenGameHud.Hide();
        screenGameLevelComplete.Hide();
        screenGameTuts.Show(tut);
    }

    public void ShowTapSpot()
    {
        // The tap spot is suppressed while paused or whenever the game is not in the PLAYING
        // state, but hiding it is never guarded.
        if (GameStage.instance.gamePaused || MainGame.instance.gameState != MainGame.GAME_STATE.PLAYING)
            return;

        screenGameFX.ShowTapSpot();
    }

    public void HideTapSpot()
    {
        screenGameFX.HideTapSpot();
    }

    public void SetTapPosition(Vector3 pos)
    {
        screenGameFX.SetTapPosition(pos);
    }

    public void DamageFlash()
    {
        screenGameFX.DamageFlash();
    }
}
