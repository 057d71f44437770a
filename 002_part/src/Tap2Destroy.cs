/*
 * Removes an obstacle by deactivating it. A direct tap plays the floor segment's animation.
 * Contact with a collider named Theo plays the segment's effects instead.
 */
using UnityEngine;

public class Tap2Destroy : MonoBehaviour
{
    public FloorSegment floorSegment;
    private GameStage gameStage;
    private Vector3 playerInfo;
    private int points = 200;
    private bool isTapped;
    private TouchInfo touchInfo;
    private bool isCached = false;

    void Start()
    {
        gameStage = MainGame.instance.gameStage;
    }

    void Update()
    {
        if(gameStage)
        {
            if (gameStage.gamePaused)
                return;

            touchInfo = gameStage.GetTouchInfo();
            Transform hitObject = touchInfo.GetHitObject();

            if (hitObject)
            {
                // Only a hit on this exact transform counts, not a hit on one of its children.
                if (hitObject == transform)
                {
                    DestroyAsset(true);
                }
            }
        }
    }

    void DestroyAsset(bool isgood)
	{
        // Deactivating stops further Update and trigger calls, and the sound plays on both paths.
        gameObject.SetActive(false);
        if (floorSegment)
        {
            if (isgood)
                floorSegment.ShowAnimation();
            else
                floorSegment.ShowEffects();
        }
        SoundController.instance.PlaySound("crateExplode", 1f);
    }

	private void OnTriggerEnter(Collider other)
	{
		if(other.name == "Theo")
		{ DestroyAsset(false); }
	}
}
