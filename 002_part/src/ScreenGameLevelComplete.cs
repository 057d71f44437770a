using UnityEngine;
using TMPro;

//============ ScreenGameLevelComplete ==========
//Screen shown with Level Win, Lose, and Victory animations
public class ScreenGameLevelComplete : MonoBehaviour {

    //---- Reference to components --
    public GameObject screenWin;
    public GameObject screenLose;
    public GameObject screenGameWin;
    public GameObject levelCompleteBG;
    public GameObject scoringGroup;
    public TextMeshPro winLabelTMP;
    public TextMeshPro loseLabelTMP;
    public TextMeshPro sprocketCountTMP;
    public TextMeshPro scoreTMP;
    public GameObject perfectObject;
    private bool selected;

    //========= Awake ===
    private void Awake() 
	{
        // Widens the background on screens wider than 16:9 by the excess aspect: an aspect of 2.0
        // adds about 0.22 to the x scale. Narrower screens keep the authored scale.
        float windowAspect = (float)Screen.width/Screen.height;

        float scaleWidth = 1.7777778f;

        if(windowAspect > scaleWidth)
        {
            float extraWidth = windowAspect - scaleWidth;

            levelCompleteBG.transform.localScale = levelCompleteBG.transform.localScale + new Vector3(extraWidth,0,0);
        }

    }
    
	// Use this for initialization
	void Start () {
	
	}
    
    //========= Show ===
	//Sets the objects active
    public void Show()
    {
		gameObject.SetActive(true);

        // Re-arms the buttons, which ignore every tap after the first until the next Show.
        selected = false;

        scoringGroup.SetActive(true);

        winLabelTMP.text = "LEVEL "+MainGame.instance.stageNum+" \nCompleted";

        int score = MainGame.instance.GetScore();
        scoreTMP.text = "SCORE: " + score.ToString("D5");

        int sprockets = MainGame.instance.GetSprocketsCollected();

        int sprocketMax = MainGame.instance.GetSprocketsTotal();

        sprocketCountTMP.text = sprockets + "/" + sprocketMax;

        // Runs for win and lose alike. A level with zero sprockets counts as perfect; the perfect
        // record is saved only for a win.
        if(sprockets >= sprocketMax)
        {
            perfectObject.SetActive(true);
            if(screenWin.activeSelf)
                GameProgress.SavePerfectScore(MainGame.instance.GetStageNum());
        }
        else
        {
            perfectObject.SetActive(false);
        }
    }

    //========= ShowLevelComplete ===
	//Sets the objects active
    public void ShowLevelComplete()
    {
        screenWin.SetActive(true);
        screenLose.SetActive(false);
        screenGameWin.SetActive(false);

        Show();
    }

    //========= ShowGameOver ===
	//Sets the objects active
    public void ShowGameOver()
    {
        screenWin.SetActive(false);
        screenLose.SetActive(true);
        screenGameWin.SetActive(false);

        Show();
    }

    //========= ShowGameComplete ===
	//Sets the objects active
    public void ShowGameComplete()
    {
        // Unlike the other two, this skips Show: the object's active state, score text and perfect
        // record are left untouched.
        selected = false;

        screenWin.SetActive(false);
        screenLose.SetActive(false);
        screenGameWin.SetActive(true);

        scoringGroup.SetActive(false);
    }

    //========= Hide ===
	//Sets the objects inactive
    public void Hide()
    {
		gameObject.SetActive(false);
    }

    //---------- Button Events -----------
    //========= SelectRetry ===
    public void SelectRetry()
    {
        // Only the first tap acts, so a double tap cannot start two transitions.
        if(selected)
        {
            return;
        }
        selected = true;

        MainGame.instance.RestartLevel();

        SoundController.instance.PlaySound("mouseClick",1,1);

    }
    
    //========= SelectMenu ===
    public void SelectMenu()
    {
        if(selected)
        {
            return;
        }
        selected = true;

        MainGame.instance.ExitToLevelSelect();

        SoundController.instance.PlaySound("mouseClick",1,1);

    }

    //========= SelectNextStage ===
    public void SelectNextStage()
    {
        if(selected)
        {
            return;
        }
        selected = true;
        
        MainGame.instance.GoToNextStage();
        
        SoundController.instance.PlaySound("mouseClick",1,1);

    }


}
