using UnityEngine;
using TMPro;

//============ ScreenGameHud ==========
//HUD class with display elements for the Sprocket collected, score, power meter, etc.
public class ScreenGameHud : MonoBehaviour {

    //---- Reference to components --
    public UISprite powerbarSprite;
    public GameObject sprocketSprite;
    public GameObject sprocketCountText;
    private TextMeshPro sprocketCountTMP;
    public GameObject scoreLabelText;
    public GameObject scoreText;
    private TextMeshPro scoreTMP;
    public GameObject buttonPause;

    //---- Internal variables --
    private int currentScore;
    private int scoreTarget;

    private const int powerWidthMax = 350;
    private int powerCurrentWidth;
    private int powerTargetWidth;


    //========= Awake ===
    private void Awake()
	{
        //---- Reference to components --
        sprocketCountTMP = sprocketCountText.GetComponent<TextMeshPro>();	
		scoreTMP = scoreText.GetComponent<TextMeshPro>();	

        //---- Internal variables --
        powerCurrentWidth = powerTargetWidth = powerWidthMax;
	}

    //========= Start ===
    private void Start() 
	{
	}

    //========= Update ===
    private void Update() 
    {
        // Eases the bar toward its target by fixed steps per frame, so sweep speed follows the
        // frame rate. A gap above 10 moves by 5, otherwise by 2 (the last step by what is left): a
        // gap of 30 takes four steps of 5, then steps of 2.
        if(powerCurrentWidth < powerTargetWidth)
        {
            if(powerTargetWidth - powerCurrentWidth > 10)
            {
                powerCurrentWidth += 5;    
            }
            else
            {
                powerCurrentWidth += Mathf.Min(2, powerTargetWidth - powerCurrentWidth);
            }
            powerbarSprite.rightAnchor.absolute = powerCurrentWidth;
        }
        else if(powerCurrentWidth > powerTargetWidth)
        {
            if(powerCurrentWidth - powerTargetWidth > 10)
            {
                powerCurrentWidth -= 5;    
            }
            else
            {
                powerCurrentWidth -= Mathf.Min(2, powerCurrentWidth - powerTargetWidth);
            }
            powerbarSprite.rightAnchor.absolute = powerCurrentWidth;
        }

    }

    //========= Show ===
    //Sets the objects active
    public void Show()
    {
        gameObject.SetActive(true);
    }

    //========= Hide ===
    //Sets the objects inactive
    public void Hide()
    {
        gameObject.SetActive(false);
    }


    //========= SetPowerPerc ===
    //Sets the display for the power gauge
    public void SetPowerPerc(int power)
    {
        // Maps 0–100 onto 0–350 pixels, truncating: 40 gives 140, 33 gives 115. Values outside
        // 0–100 are not clamped.
        powerTargetWidth = (int)( powerWidthMax * ((float)power/100));
    }

    //========= SetPowerMax ===
    //Sets the display for the power gauge
    public void SetPowerMax()
    {
        // Snaps both widths and the sprite at once, leaving Update no gap to animate.
        powerCurrentWidth = powerTargetWidth = powerWidthMax;

        powerbarSprite.rightAnchor.absolute = powerWidthMax;
    }



    //========= SetSprocketCount ===
    //Sets the display for the sprocket window
    public void SetSprocketCount(int count)
    {
        // "D2" pads to two digits (7 shows "07"); larger counts show in full.
        sprocketCountTMP.text = count.ToString("D2");
    }

    //========= SetScoreText ===
    //Sets the display for the score window
    public void SetScoreText(int score)
    {
        // "D5" pads to five digits (123 shows "00123").
        scoreTMP.text = score.ToString("D5");

    }

    //---------- Button Events -----------
    //========= SelectPause ===
    public void SelectPause()
    {
        MainGame.instance.PauseGame();

        SoundController.instance.PlaySound("mouseClick", 1, 1);
    }
    



}
