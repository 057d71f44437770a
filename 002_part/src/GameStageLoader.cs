/*
 * Turns a stage number into a scene name and loads that scene. MainGame adds this component at
 * runtime in its Awake and calls LoadStage after its fade, passing the current stage plus one. The
 * chosen name is kept in selectedStage, which Awake clears.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStageLoader : MonoBehaviour {
    private string selectedStage = string.Empty;
    // Use this for initialization
    void Awake()
    {
        selectedStage = string.Empty;
    }

    // Use this for initialization
    void Start () {

    }

    public void LoadStage(int stageSelected) {

        // This is the default scene: any number outside 1 to 15, such as 0 or 16, matches no case
        // and loads the level-1 scene.
        string scene = Constants.SCENE_LEVEL_01;

        switch (stageSelected)
        {
            case 1:
                scene = Constants.SCENE_LEVEL_01;
                break;
            case 2:
                scene = Constants.SCENE_LEVEL_02;
                break;
            case 3:
                scene = Constants.SCENE_LEVEL_03;
                break;
            case 4:
                scene = Constants.SCENE_LEVEL_04;
                break;
            case 5:
                scene = Constants.SCENE_LEVEL_05;
                break;
            case 6:
                scene = Constants.SCENE_LEVEL_06;
                break;
            case 7:
                scene = Constants.SCENE_LEVEL_07;
                break;
            case 8:
                scene = Constants.SCENE_LEVEL_08;
                break;
            case 9:
                scene = Constants.SCENE_LEVEL_09;
                break;
            case 10:
                scene = Constants.SCENE_LEVEL_10;
                break;
            case 11:
                scene = Constants.SCENE_LEVEL_11;
                break;
            case 12:
                scene = Constants.SCENE_LEVEL_12;
                break;
            case 13:
                scene = Constants.SCENE_LEVEL_13;
                break;
            case 14:
                scene = Constants.SCENE_LEVEL_14;
                break;
            case 15:
                scene = Constants.SCENE_LEVEL_15;
                break;
        }
        // Every path through the switch leaves one of the constants in scene, so selectedStage is
        // always a name from Constants after this line.
        selectedStage = scene;

        if (selectedStage != string.Empty)
        {
            // LoadScene in its default single mode unloads the current scene and its objects, this
            // component included, unless they are kept across loads.
            SceneManager.LoadScene(selectedStage);
        }
        else
        {
            Debug.LogError("Stage is not selected!");
        }

    }

}
