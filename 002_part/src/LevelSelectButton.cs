/*
 * Shows one level on the level-select screen as locked, unlocked or perfected, and flashes it when
 * chosen. Awake takes the icon's own material and starts the button locked. Start then unlocks it
 * if levelNumber is at most GameProgress.GetLevelProgress(), and shows the perfect badge from that
 * level's GameProgress flag. Lock and Unlock switch the icon tint and which child objects are
 * shown.
 */
using UnityEngine;
using DG.Tweening;

public class LevelSelectButton : MonoBehaviour {
	public GameObject iconObject;
	public GameObject lockObject;
	public GameObject perfectObject;
	public GameObject labelObject;
	public GameObject labelShadowObject;

	/// <summary>
	/// Must be set per button. Left at -1, the button unlocks whenever progress is -1 or more and
	/// matches no perfect flag.
	/// </summary>
	public int levelNumber = -1;

	private Material buttonMaterial;
	private bool locked = true;

	private Sequence flashSeq;

	private string shaderAdditiveColor = "_ColorAdditive";
	private string shaderTintColor = "_ColorTint";

	private Color defaultColor = Color.black;
	/// <summary>
	/// During the Select flash, the additive colour goes from black (which adds nothing) to this
	/// mid grey and back. The locked tint, at half brightness, darkens the icon.
	/// </summary>
	private Color flashColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	private Color tintDefaultColor = Color.white;
	private Color tintLockedColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	void Awake(){
		buttonMaterial = iconObject.GetComponent<Renderer>().material;

        buttonMaterial.SetColor(shaderAdditiveColor, defaultColor);

        Lock();

		perfectObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		// Check if this button has been unlocked already
		if (levelNumber <= GameProgress.GetLevelProgress()){
			// Buttons numbered up to and including the stored progress unlock, so a progress of 4
			// unlocks buttons 1 to 4.
			Unlock();
		}

		CheckPerfect();
	}

	public void Select(){
		//Only react if button is unlocked
		if (locked == true){
			return;
		}

		// Each Select builds a new sequence on _ColorAdditive: 0.1 s up to the flash colour, then
		// 0.3 s back to black.
		flashSeq = DOTween.Sequence();
		flashSeq.Append(buttonMaterial.DOColor(flashColor, shaderAdditiveColor, 0.1f));
		flashSeq.Append(buttonMaterial.DOColor(defaultColor, shaderAdditiveColor, 0.3f));
	}

	public void Lock(){
        locked = true;

        buttonMaterial.SetColor(shaderTintColor, tintLockedColor);

        lockObject.SetActive(true);
		labelObject.SetActive(false);
		labelShadowObject.SetActive(false);
	}

	public void Unlock(){
		// The guard makes every Unlock call after the first do nothing.
		if (locked == true){
			locked = false;

            buttonMaterial.SetColor(shaderTintColor, tintDefaultColor);

			lockObject.SetActive(false);

			labelObject.SetActive(true);
			labelShadowObject.SetActive(true);
		}
	}

	//-------------------------------------------------------------------------
	// Perfect Level Awards
	private void CheckPerfect(){
		// Only levels 1 to 9 have perfect flags, so a button with any other number never shows the
		// badge.
		if (levelNumber == 1 && GameProgress.perfectLevel1 == true){
			Perfect();
		} else if (levelNumber == 2 && GameProgress.perfectLevel2 == true){
			Perfect();
		} else if (levelNumber == 3 && GameProgress.perfectLevel3 == true){
			Perfect();
		} else if (levelNumber == 4 && GameProgress.perfectLevel4 == true){
			Perfect();
		} else if (levelNumber == 5 && GameProgress.perfectLevel5 == true){
			Perfect();
		} else if (levelNumber == 6 && GameProgress.perfectLevel6 == true){
			Perfect();
		} else if (levelNumber == 7 && GameProgress.perfectLevel7 == true){
			Perfect();
		} else if (levelNumber == 8 && GameProgress.perfectLevel8 == true){
			Perfect();
		} else if (levelNumber == 9 && GameProgress.perfectLevel9 == true){
			Perfect();
		} 


	}

	private void Perfect(){
		perfectObject.SetActive(true);
	}
}
