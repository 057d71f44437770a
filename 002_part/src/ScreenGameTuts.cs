using UnityEngine;

//============ ScreenGameTuts ==========
//Screen for the tutorials: one child screen for each tutorial kind
public class ScreenGameTuts : MonoBehaviour {

    //---- Reference to components --
    // match order to GameTuts.TUTORIAL, with nothing for NONE
    public GameObject[] tutorialScreens;

    //========= Show ===
    //Sets the object active with the screen of that tutorial alone
    public void Show(GameTuts.TUTORIAL tut)
    {
        gameObject.SetActive(true);

        for (int i = 0; i < tutorialScreens.Length; i++)
        {
            if (tutorialScreens[i])
            {
                tutorialScreens[i].SetActive(i == (int)tut);
            }
        }
    }

    //========= Hide ===
    //Sets the objects inactive
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    //---------- Button Events -----------
    //========= SelectBack ===
    public void SelectBack()
    {
        // The tutorial paused the stage and the music; this lets the run go on.
        MainGame.instance.ResumeGame();

        SoundController.instance.PlaySound("mouseClick",1,1);
    }
}
