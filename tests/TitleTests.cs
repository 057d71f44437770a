/*
 * Drives the title scene through Run commands that advance a scripted clock or send taps and
 * clicks, then checks which objects are active, sprite colours, the camera's position against
 * named target objects, and the analytics and audio lines written to Output. Each test sets
 * Constants.titleTransition before Load, since that static value picks the view the scene opens
 * on. The progress tests first write through GameProgress, then load the scene so the level
 * buttons show that saved state.
 */
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

/// Part A: the title scene as the start builds it.
public class TitleTests : GameTest
{
    /// <summary>
    /// Looked up again on every access, so it always reads the camera of the scene loaded most
    /// recently.
    /// </summary>
    static Transform TitleCamera { get { return Named("TitleCamera").transform; } }

    /// <summary>
    /// Uses AssertNear rather than exact equality, so a camera that has eased close enough to the
    /// target passes.
    /// </summary>
    static void AssertCameraAt(string target)
    {
        AssertNear(Named(target).transform.position, TitleCamera.position);
    }

    [Fact]
    public void SplashFadesTheLogoInHoldsItThenTheTitleAppears()
    {
        Load(Constants.SCENE_TITLE);
        SpriteRenderer logo = Named("SplashLogo").GetComponent<SpriteRenderer>();
        Assert.Equal(Color.black, logo.color);
        Assert.False(Named("MainTitle").activeSelf);

        // Cumulative timeline: logo fully white by 1.1s, still white with the title hidden at
        // 2.9s, title shown by 3.7s, logo deactivated by 4.8s.
        Run("wait 1.1");
        Assert.Equal(Color.white, logo.color);
        Run("wait 1.8");
        Assert.Equal(Color.white, logo.color);
        Assert.False(Named("MainTitle").activeSelf);

        Run("wait 0.8");
        Assert.True(Named("MainTitle").activeSelf);
        Assert.True(Named("ScreenTitle").activeSelf);
        Run("wait 1.1");
        Assert.False(logo.gameObject.activeSelf);
        Assert.Contains("analytics: screenSplash", Output);
        Assert.Contains("audio: play title (loop)", Output);
    }

    [Fact]
    public void TitleCameraGlidesToTheTitleThenATapMovesItToStageSelect()
    {
        Constants.titleTransition = Constants.TITLE_TRANSITION.TITLE;
        Load(Constants.SCENE_TITLE);
        Run("wait 1.5");
        // Still more than one unit from the target after 1.5s, which shows the camera glides
        // rather than jumping.
        Assert.True(Vector3.Distance(Named("CamTargetTitle").transform.position, TitleCamera.position) > 1f);

        // A tap during the glide is not read.
        Run("touch 640 360", "wait 0.1", "release", "wait 1.5");
        AssertCameraAt("CamTargetTitle");
        Assert.DoesNotContain("mouseClick", Output);

        // This tap comes at about 3.1s, after the glide has finished, so it is read.
        Run("touch 640 360", "wait 0.1", "release", "wait 2");
        AssertCameraAt("CamTargetStageSelect");
        Assert.Contains("audio: sound mouseClick", Output);
        Assert.Contains("analytics: screenLevelSelect", Output);
    }

    [Theory]
    [InlineData(Constants.TITLE_TRANSITION.STAGE_SELECT, "CamTargetStageSelect", "screenLevelSelect")]
    [InlineData(Constants.TITLE_TRANSITION.CREDITS, "CamTargetCredits", "screenLevelCredits")]
    public void BackFromAStageTheMatteFadesInOnTheViewTheTransitionNames(Constants.TITLE_TRANSITION transition, string target, string analytics)
    {
        Constants.titleTransition = transition;
        Load(Constants.SCENE_TITLE);
        SpriteRenderer matte = Named("TitleFade").GetComponent<SpriteRenderer>();
        Assert.Equal(Color.black, matte.color);
        Assert.False(Named("SplashLogo").activeSelf);

        // After one second the camera is already on the target while the matte is only part way
        // faded, so these entries place the camera directly instead of gliding it.
        Run("wait 1");
        AssertCameraAt(target);
        Assert.True(matte.color.a > 0.3f && matte.color.a < 0.7f);
        Run("wait 1.1");
        Assert.False(matte.gameObject.activeSelf);
        Assert.Contains("analytics: " + analytics, Output);
        Assert.Contains("audio: play title (loop)", Output);
    }

    [Fact]
    public void LevelButtonsUnlockUpToTheProgressAndAnUnlockedOneLoadsItsStage()
    {
        // With progress 3 and a perfect score on level 2, buttons 1 to 3 show their labels, 4 to 9
        // show locks, and only button 2 shows the perfect mark.
        GameProgress.SaveGameProgress(3);
        GameProgress.SavePerfectScore(2);
        Constants.titleTransition = Constants.TITLE_TRANSITION.STAGE_SELECT;
        Load(Constants.SCENE_TITLE);
        Run("wait 0.1");
        for (int level = 1; level <= 9; level++)
        {
            LevelSelectButton button = Named("LevelButton" + level).GetComponent<LevelSelectButton>();
            Assert.Equal(level > 3, button.lockObject.activeSelf);
            Assert.Equal(level <= 3, button.labelObject.activeSelf);
            Assert.Equal(level == 2, button.perfectObject.activeSelf);
        }

        // Level 5 is above the saved progress, so clicking it leaves the scene loaded and logs no
        // selectStage.
        Run("click ScreenLevelSelect.SelectStage LevelButton5", "wait 1.5");
        Assert.Equal(Constants.SCENE_TITLE, Engine.SceneName);
        Assert.DoesNotContain("selectStage", Output);

        // The material is read before the click, so the colour check sees that same instance
        // change.
        Material icon = Named("LevelButton2").GetComponent<LevelSelectButton>().iconObject.GetComponent<Renderer>().material;
        Run("click ScreenLevelSelect.SelectStage LevelButton2", "wait 0.1");
        Assert.NotEqual(Color.black, icon.GetColor("_ColorAdditive"));
        Assert.Contains("analytics: selectStage {level=2}", Output);
        // At 0.8s after the click the title scene is still loaded behind a fully black matte; by
        // 1.0s the level 2 scene has replaced it.
        Run("wait 0.7");
        Assert.Equal(Constants.SCENE_TITLE, Engine.SceneName);
        Assert.Equal(Color.black, Named("TitleFade").GetComponent<SpriteRenderer>().color);
        Run("wait 0.2");
        Assert.Equal(Constants.SCENE_LEVEL_02, Engine.SceneName);
        Assert.Equal(2, MainGame.instance.GetStageNum());
    }

    [Fact]
    public void CreditsMoveTheCameraAndFadeTheBackdropInAfterItArrives()
    {
        Constants.titleTransition = Constants.TITLE_TRANSITION.STAGE_SELECT;
        Load(Constants.SCENE_TITLE);
        SpriteRenderer backdrop = Named("CreditsBackdrop").GetComponent<SpriteRenderer>();
        // The first wait lets the opening fade finish. After the click the backdrop stays
        // transparent at 1.4s, starts fading in once the camera arrives by 2.1s, and is opaque by
        // 2.6s.
        Run("wait 2.1", "click MainTitle.SelectCredits", "wait 1.4");
        Assert.Equal(0f, backdrop.color.a);
        Run("wait 0.7");
        AssertCameraAt("CamTargetCredits");
        Assert.True(backdrop.color.a > 0f);
        Run("wait 0.5");
        Assert.Equal(Color.white, backdrop.color);

        Run("click ScreenCredits.SelectBack", "wait 2.1");
        AssertCameraAt("CamTargetStageSelect");
        Assert.Equal(0f, backdrop.color.a);
    }

    [Fact]
    public void ProgressIsSavedAndReadBackOnTheNextStart()
    {
        // Saving 4 and then 2 must still read back 4, so a lower value never lowers the stored
        // progress.
        GameProgress.SaveGameProgress(4);
        GameProgress.SaveGameProgress(2);
        GameProgress.SavePerfectScore(3);
        GameProgress.SaveTutorial(GameTuts.TUTORIAL.CRATE);

        // The next start: nothing held in memory, neither by the game nor by the engine.
        foreach (FieldInfo field in typeof(GameProgress).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            if (!field.IsLiteral) field.SetValue(null, field.FieldType == typeof(int) ? (object)1 : false);
        Engine.Reset();
        Constants.titleTransition = Constants.TITLE_TRANSITION.STAGE_SELECT;
        Load(Constants.SCENE_TITLE);
        Run("wait 0.1");

        Assert.Equal(4, GameProgress.GetLevelProgress());
        Assert.True(GameProgress.perfectLevel3);
        Assert.True(GameProgress.tutorialViewedCrate);
        // Rail was never saved, so it staying false shows the reload does not turn every flag on.
        Assert.False(GameProgress.tutorialViewedRail);
        Assert.False(Named("LevelButton4").GetComponent<LevelSelectButton>().lockObject.activeSelf);
        Assert.True(Named("LevelButton3").GetComponent<LevelSelectButton>().perfectObject.activeSelf);
    }
}
