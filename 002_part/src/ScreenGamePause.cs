using UnityEngine;
using UnityEngine.Analytics;
using TMPro;

//============ ScreenGamePause ==========
//Screen for pause. Includes buttons to exit, or restart the game
public class ScreenGamePause : MonoBehaviour {

    //---- Reference to components --
    public TextMeshPro levelText;
    public TextMeshPro scoreText;
    public UISprite spriteMusicOn;
    public UISprite spriteMusicOff;
    public UISprite spriteSFXOn;
    public UISprite spriteSFXOff;
	public UISprite pauseBG;

    //========= Start ===
    private void Start() 
	{
        // Runs before UpdateMusicToggle reads SoundController.instance.
        SoundController.GetSoundController();

        SetHighScore(MainGame.instance.GetScore());

        UpdateMusicToggle();
    }

    //========= Show ===
    //Sets the objects active
    public void Show()
    {
        gameObject.SetActive(true);

        // Score, mute icon and level are refreshed on every Show so they match the current game.
        SetHighScore(MainGame.instance.GetScore());

        UpdateMusicToggle();

        SetLevel(MainGame.instance.GetStageNum());
    }

    //========= Hide ===
    //Sets the objects inactive
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    //========= SetLevel ===
    //Sets the display for the level number
    public void SetLevel(int level)
    {
        levelText.text = "LEVEL "+level.ToString("D2");
    }

    //========= SetHighScore ===
    //Sets the display for the score window
    public void SetHighScore(int score)
    {
        scoreText.text = score.ToString("D5");
    }

    //========= UpdateMusicToggle ===
    //Sets the display for the music mute toggle
    private void UpdateMusicToggle()
    {
        bool soundMuted = SoundController.instance.soundMuted;

        // Keeps exactly one of the music on/off sprites visible; the SFX sprites are not touched
        // here.
        if(!soundMuted)
        {
            spriteMusicOn.gameObject.SetActive(true);
            spriteMusicOff.gameObject.SetActive(false);
        }
        else
        {
            spriteMusicOn.gameObject.SetActive(false);
            spriteMusicOff.gameObject.SetActive(true);
        }
    }

    //---------- Button Events -----------
    //========= SelectRetry ===
    public void SelectRetry()
    {
        // These buttons have no repeat-tap guard; every tap calls through.
        MainGame.instance.RestartLevel();

        SoundController.instance.PlaySound("mouseClick",1,1);
    }
    
    //========= SelectMenu ===
    public void SelectMenu()
    {
        MainGame.instance.ExitToLevelSelect();

        SoundController.instance.PlaySound("mouseClick",1,1);
    }

    //========= SelectBack ===
    public void SelectBack()
    {
        MainGame.instance.ResumeGame();

        SoundController.instance.PlaySound("mouseClick",1,1);
    }

    //========= SelectMusicToggle ===
    public void SelectMusicToggle()
    {
        // Sprites are updated after the toggle so they show the new state. The analytics event
        // carries no parameters, so it does not record which way the toggle went.
        SoundController.instance.MuteToggle();

        UpdateMusicToggle();

        SoundController.instance.PlaySound("mouseClick",1,1);

        Analytics.CustomEvent(Constants.T_MUTE_TOGGLE);
    }

    //========= SelectSFXToggle ===
    public void SelectSFXToggle()
    {
        Debug.Log ("ScreenGamePause >>> SelectSFXToggle ");
    }

}
