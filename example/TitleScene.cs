/*
 * Builds the title scene in code: a splash, one camera, empty target objects that mark camera
 * poses, and the title, level select and credits screens under MainTitle. Build makes the targets
 * first, places the camera on the start target, then gives every object to MainTitle and the
 * screens that point back to it. MainSplash is handed MainTitle, which links the splash to the
 * title.
 */
using StandIn;
using UnityEngine;
using static Kit;

/// The title scene (Constants.SCENE_TITLE): splash, title camera and its targets, and the title,
/// stage select and credits screens under MainTitle, which wake with it.
public static class TitleScene
{
    public static void Register()
    {
        Engine.RegisterScene(Constants.SCENE_TITLE, Build);
    }

    static GameObject Target(string name, Vector3 position, Vector3 euler)
    {
        // Targets sit at the scene root, so the euler angles below are world rotations.
        GameObject target = Make(name, null, position);
        target.transform.eulerAngles = euler;
        return target;
    }

    public static void Build()
    {
        GameObject splashObject = Make("MainSplash");
        MainSplash splash = splashObject.AddComponent<MainSplash>();
        splash.splashLogo = SpriteArt("SplashLogo", null, Color.black).gameObject;

        GameObject camera = Make("TitleCamera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject start = Target("CamTargetStart", new Vector3(0f, 12f, -40f), new Vector3(15f, 0f, 0f));
        GameObject title = Target("CamTargetTitle", new Vector3(0f, 3f, -15f), Vector3.zero);
        // Level select sits 30 to the right, turned 20°, and credits 30 to the left, turned -20°.
        // The title target is straight ahead.
        GameObject stageSelect = Target("CamTargetStageSelect", new Vector3(30f, 3f, -15f), new Vector3(0f, 20f, 0f));
        GameObject credits = Target("CamTargetCredits", new Vector3(-30f, 3f, -15f), new Vector3(0f, -20f, 0f));
        // The camera starts on the start target's pose, 12 up and 40 back, pitched down 15°.
        camera.transform.position = start.transform.position;
        camera.transform.rotation = start.transform.rotation;

        GameObject titleBG = Make("TitleBG");
        // The fade starts clear and inactive.
        SpriteRenderer fade = SpriteArt("TitleFade", null, Color.clear, false);

        GameObject mainTitleObject = Make("MainTitle");
        MainTitle mainTitle = mainTitleObject.AddComponent<MainTitle>();
        mainTitle.titleBG = titleBG;
        mainTitle.mainTitleCamera = camera;
        mainTitle.CamTargetStart = start;
        mainTitle.CamTargetTitle = title;
        mainTitle.CamTargetStageSelect = stageSelect;
        mainTitle.CamTargetCredits = credits;
        mainTitle.fadeSprite = fade;
        splash.mainTitle = mainTitle;

        // Only the title screen starts inactive. Level select and credits are built active.
        GameObject titleScreen = Make("ScreenTitle", mainTitleObject, false);
        mainTitle.screenTitle = titleScreen.AddComponent<ScreenTitle>();
        Text("TitleTapText", titleScreen, "TAP TO START");

        GameObject select = Make("ScreenLevelSelect", mainTitleObject);
        mainTitle.screenLevelSelect = select.AddComponent<ScreenLevelSelect>();
        mainTitle.screenLevelSelect.mainTitle = mainTitle;
        for (int level = 1; level <= Constants.STAGE_COUNT; level++)
        {
            // Buttons are spaced 3 units apart on x, from 3 up to 3 × STAGE_COUNT.
            GameObject buttonObject = Make("LevelButton" + level, select.transform, new Vector3(level * 3f, 0f, 0f));
            LevelSelectButton button = buttonObject.AddComponent<LevelSelectButton>();
            button.levelNumber = level;
            button.iconObject = Make("Icon", buttonObject);
            Mesh(button.iconObject, "LevelButton");
            button.lockObject = Make("Lock", buttonObject);
            button.perfectObject = Make("Perfect", buttonObject);
            button.labelObject = Text("Label", buttonObject, level.ToString());
            // The label and its shadow both show the level number.
            button.labelShadowObject = Text("LabelShadow", buttonObject, level.ToString());
        }

        GameObject creditsObject = Make("ScreenCredits", mainTitleObject);
        ScreenCredits creditsScreen = creditsObject.AddComponent<ScreenCredits>();
        creditsScreen.mainTitle = mainTitle;
        // Both credits sprites start white.
        creditsScreen.backdropRenderer = SpriteArt("CreditsBackdrop", creditsObject, Color.white);
        creditsScreen.starRenderer = SpriteArt("CreditsStar", creditsObject, Color.white);
        mainTitle.screenCredits = creditsScreen;
    }
}
