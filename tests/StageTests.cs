/*
 * Plays whole stage scenes: Load opens a level, Run feeds script commands (touch, release, wait, a
 * click on a screen button, key), and Acts lists, by absolute time, what a player does to finish
 * level 1 perfectly. Play walks that list up to a given time and can skip acts by name, so each
 * test starts from a known moment and leaves out the step it wants to see fail or to drive itself.
 * Results are read through the singletons MainGame, GameStage and GameScreens, the path node
 * nearest the robot, the power bar width and the Output log of audio, analytics and ad lines.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// Part B: a stage scene as the start builds it, played through its commands.
public class StageTests : GameTest
{
    /// <summary>
    /// These read the singletons anew at each use, so they follow a reload after retry or a scene
    /// change.
    /// </summary>
    static MainGame Game { get { return MainGame.instance; } }
    static MainRobotControls Robot { get { return GameStage.instance.GetRobot(); } }
    static GameScreens Screens { get { return GameScreens.instance; } }
    /// <summary>
    /// The power is read off the bar's right anchor, which AssertPower compares against.
    /// </summary>
    static int PowerBar { get { return Screens.screenGameHud.powerbarSprite.rightAnchor.absolute; } }

    /// The bar eases to the power by steps of 5 and 2 points and comes to rest on its target.
    static void AssertPower(int power)
    {
        // Integer arithmetic: 66 gives 231, 32 gives 112, 70 gives 245 and 100 gives 350.
        Assert.Equal(power * 350 / 100, PowerBar);
    }
    /// <summary>
    /// Floor numbers are padded to three digits, so 20 names Floor020, the object whose touch area
    /// is Floor020Touch.
    /// </summary>
    static FloorSegment Floor(int i) { return Named("Floor" + i.ToString("000")).GetComponent<FloorSegment>(); }

    static int RobotFloor
    {
        // The index of the path node nearest the robot; on a tie OrderBy keeps the lower index
        // first.
        get { return Enumerable.Range(0, StageScene.FloorCount).OrderBy(i => Vector3.Distance(StageScene.Node(i), Robot.transform.position)).First(); }
    }

    /// <summary>
    /// Times are absolute on Time.time, so the numbers in Acts count from the start of the clock
    /// rather than from the previous act.
    /// </summary>
    static void WaitUntil(float time) { Engine.Step(time - Time.time); }

    /// <summary>
    /// A tap is a press held 0.05 s and then lifted.
    /// </summary>
    static void Tap(string name) { Run("touch " + name, "wait 0.05", "release"); }

    static void Swipe(string name, float dx, float dy, float hold = 0.3f)
    {
        Drag(name, dx, dy);
        // The hold sets how long the finger stays down at the end of the drag; the extra 0.05 s
        // after lifting lets the release be seen.
        Engine.Step(hold);
        Engine.SetTouches();
        Engine.Step(0.05f);
    }

    // What a player does to finish level 1 with every sprocket and no damage, and when.
    static readonly (float at, string what, Action act)[] Acts =
    {
        (6.5f, "tutorial", () => Run("click ScreenGameTuts.SelectBack")),
        (7.2f, "rail20", () => Swipe("Floor020Touch", 0, -60)),
        (8.3f, "sprocket", () => Tap("Sprocket")),
        (9.5f, "rail35", () => Swipe("Floor035Touch", 0, 60)),
        (12.0f, "rail50", () => Swipe("Floor050Touch", 60, 0)),
        (13.2f, "sprocket", () => Tap("Sprocket")),
        (14.3f, "crate", () => Tap("Crate")),
        (16.6f, "spring", () => Swipe("SpringBladeTouch", 0, -150, 1.5f)),
        (18.3f, "sprocket", () => Tap("Sprocket")),
        (19.0f, "gate", () => { for (int i = 0; i < 3; i++) Run("touch TapGateTouch", "wait 0.05", "release", "wait 0.05"); }),
        (21.3f, "miniblade", () => Swipe("MiniBladeTouch", 0, 150, 0.1f)),
    };

    static void Play(float until, params string[] skip)
    {
        // Loads only when no scene is loaded, so a test that loads and edits a scene first, as
        // ADeadZoneEndsTheRun does, keeps its edits.
        if (Engine.SceneName == "") Load(Constants.SCENE_LEVEL_01);
        foreach ((float at, string what, Action act) in Acts)
        {
            // Acts must stay in time order: the loop stops at the first act later than until, and
            // an act at exactly until still runs.
            if (at > until) break;
            // A skipped act leaves its obstacle in place for the test to watch.
            if (skip.Contains(what)) continue;
            WaitUntil(at);
            act();
        }
        WaitUntil(until);
    }

    [Fact]
    public void StageStartsWithTheBannerTheGlideAndTheCountdown()
    {
        // Level 3 shows the banner as LEVEL 03.
        Load(Constants.SCENE_LEVEL_03);
        Run("wait 0.1");
        ScreenGameCountdown countdown = Screens.screenGameCountdown;
        Assert.Equal("LEVEL 03", countdown.stageNumberTMP.text);
        Assert.True(countdown.countdown3.activeSelf);
        Assert.True(GameStage.instance.gamePaused);
        Vector3 glide = Camera.main.transform.position;

        // Two seconds in, the countdown is at 1 and the camera has glided more than 10 units.
        WaitUntil(2.1f);
        Assert.True(countdown.countdown1.activeSelf);
        Assert.True(Vector3.Distance(glide, Camera.main.transform.position) > 10f);
        Assert.Equal(Color.clear, countdown.blackFade.GetComponent<SpriteRenderer>().color);
        // At 3.1 s the Go shows and play is unpaused, yet the HUD only appears by 4.1 s, when the
        // camera hangs from the robot.
        WaitUntil(3.1f);
        Assert.True(countdown.countdownGo.activeSelf);
        Assert.False(GameStage.instance.gamePaused);
        Assert.False(Screens.screenGameHud.gameObject.activeSelf);
        WaitUntil(4.1f);
        Assert.True(Screens.screenGameHud.gameObject.activeSelf);
        Assert.False(countdown.countdownGo.activeSelf);
        Assert.Equal(Robot.transform, Camera.main.transform.parent);
        Assert.Contains("analytics: gameStart {level=level3}", Output);
        Assert.Contains("audio: play game (loop)", Output);
    }

    [Fact]
    public void AReadyAdHoldsTheBlackScreenUntilItEnds()
    {
        // Readied before Load, so the scene's start finds an ad to show.
        Advertisement.MakeReadyForTest();
        Load(Constants.SCENE_LEVEL_01);
        // During the ad's frame the black fade stays up with no banner and no music; one frame
        // later both follow.
        Engine.Frame(1f / 60f);
        Assert.Contains("ad: shown", Output);
        Assert.True(Screens.screenGameCountdown.blackFade.gameObject.activeSelf);
        Assert.False(Screens.screenGameCountdown.stageNumber.activeSelf);
        Assert.DoesNotContain("audio: play game", Output);

        Engine.Frame(1f / 60f);
        Assert.True(Screens.screenGameCountdown.stageNumber.activeSelf);
        Assert.Contains("audio: play game", Output);
    }

    [Fact]
    public void APerfectRunScoresEachFloorByTypeAndWinsAtTheFinish()
    {
        // 21.5 s is just after the last act at 21.3, with every act run.
        Play(21.5f);
        AssertPower(100);
        // 75 s leaves room for the robot to reach the finish.
        WaitUntil(75f);

        // Each floor passed scores once, by its type; each sprocket 250.
        int expected = 250 * Game.GetSprocketsCollected();
        foreach (FloorCount floor in GameObject.Find("GameFloor").GetComponentsInChildren<FloorCount>())
        {
            int type = floor.GetFloorType();
            // Types give 10 for 0, 100 for 1 to 3, 350 for 4, 500 for 5 and 7, and nothing for any
            // other; 3 sprockets alone give 750.
            if (floor.playerPassed) expected += type == 0 ? 10 : type <= 3 ? 100 : type == 4 ? 350 : type == 5 || type == 7 ? 500 : 0;
        }
        Assert.Equal(expected, Game.GetScore());
        Assert.True(Floor(StageScene.FinishFloor).floorCount.playerPassed);
        Assert.InRange(RobotFloor, StageScene.FinishFloor, StageScene.FloorCount - 1);

        Assert.Equal(MainGame.GAME_STATE.GAME_WON, Game.gameState);
        Assert.True(Game.camMount.levelCompleteMove);
        ScreenGameLevelComplete complete = Screens.screenGameLevelComplete;
        Assert.True(complete.screenWin.activeSelf);
        // The label has a space before the line break.
        Assert.Equal("LEVEL 1 \nCompleted", complete.winLabelTMP.text);
        Assert.Equal("3/3", complete.sprocketCountTMP.text);
        // D5 pads to five digits, so 1234 shows as 01234.
        Assert.Equal("SCORE: " + expected.ToString("D5"), complete.scoreTMP.text);
        Assert.True(complete.perfectObject.activeSelf);
        // Finishing level 1 moves progress to 2.
        Assert.Equal(2, GameProgress.GetLevelProgress());
        Assert.True(GameProgress.perfectLevel1);
        // Exactly one levelComplete line: the win is reported once.
        Assert.Single(Output.Split('\n'), line => line.StartsWith("analytics: levelComplete"));

        // Retry puts the floors, sprockets, robot and camera back and counts down again.
        Run("click ScreenGameLevelComplete.SelectRetry", "wait 0.1");
        Assert.Equal(0, Game.GetScore());
        // The raised rail goes back to its start 10 units up, with its touch area live again.
        AssertNear(new Vector3(0f, 10f, 0f), Floor(StageScene.RaisedRail).body.localPosition);
        Assert.True(Floor(StageScene.RaisedRail).touchCollider.activeSelf);
        Assert.True(Named("Crate").activeSelf);
        Assert.All(GameStage.instance.sprocketContainer.GetComponentsInChildren<Sprocket>(), s => Assert.Equal(Sprocket.SPROCKET_STATES.IDLE, s.GetCurrentState()));
        Assert.Equal(0, RobotFloor);
        Assert.Equal("CamTrack", Camera.main.transform.parent.name);
        Assert.True(Screens.screenGameCountdown.countdown3.activeSelf);
        // Four seconds after the retry the countdown is over and the robot has moved past floor 3
        // without the tutorial appearing again.
        WaitUntil(Time.time + 4f);
        Assert.False(Screens.screenGameTuts.gameObject.activeSelf);
        Assert.True(RobotFloor > 3);
    }

    [Fact]
    public void WithoutAFinishThePathsEndWinsTheRunOnce()
    {
        Play(21.5f);
        // With the finish object gone, the run can only end at the path's end.
        UnityEngine.Object.Destroy(Named("Finish"));
        WaitUntil(75f);
        Assert.Equal(MainGame.GAME_STATE.GAME_WON, Game.gameState);
        Assert.True(Screens.screenGameLevelComplete.screenWin.activeSelf);
        Assert.Single(Output.Split('\n'), line => line.StartsWith("analytics: levelComplete"));
    }

    [Fact]
    public void HeldLeftWithTheAdvanceFrozenStopsAtThePathsStart()
    {
        Play(4.5f);
        Robot.Pause(false);
        // Holding left for 4 s must not carry the robot behind floor 0 or end the run.
        Run("key left", "wait 4");
        Assert.Equal(0, RobotFloor);
        Assert.Equal(MainGame.GAME_STATE.PLAYING, Game.gameState);
    }

    [Fact]
    public void LeftAloneTheMisplacedRailsHurtTheRobotUntilTheRunIsLost()
    {
        // Play(6.5f) still runs the tutorial act at 6.5, so the run goes on, but no rail is swiped
        // after it.
        Play(6.5f);
        WaitUntil(8.3f);
        // Two misplaced rails cost 34 points each: 100 to 66 by 8.3 s, then to 32 by 10.9 s.
        AssertPower(66);
        Assert.False(Floor(StageScene.RaisedRail).floorCount.playerPassed);
        WaitUntil(10.9f);
        AssertPower(32);

        // The loss: a wall hit, then half speed (by distance in 0.5 s) until the end screen.
        Vector3 at = Robot.transform.position;
        WaitUntil(11.4f);
        // Distance covered in the half second from 10.9 to 11.4 s serves as full speed.
        float fullSpeed = Vector3.Distance(at, Robot.transform.position);
        while (Screens.screenGameHud.gameObject.activeSelf) Engine.Frame(1f / 60f);
        Assert.True(Robot.animateObject.IsPlaying("WallHit"));
        at = Robot.transform.position;
        Run("wait 0.5");
        // After the wall hit the robot covers between half and three quarters of that distance in
        // 0.5 s.
        Assert.InRange(Vector3.Distance(at, Robot.transform.position), 0.5f * fullSpeed, 0.75f * fullSpeed);
        WaitUntil(14.5f);
        // By 14.5 s the run is lost, paused, and shows only the lose screen.
        Assert.Equal(MainGame.GAME_STATE.GAME_LOST, Game.gameState);
        Assert.True(GameStage.instance.gamePaused);
        Assert.True(Screens.screenGameLevelComplete.screenLose.activeSelf);
        Assert.False(Screens.screenGameLevelComplete.screenWin.activeSelf);
        Assert.Contains("analytics: gameOver", Output);
        Assert.Contains("audio: stop game", Output);
    }

    static void PlaceAhead(int floor, string tag, ObstacleType.OBSTACLE_TYPE kind)
    {
        // Placed on the node of the given floor; its box is 3 units each side, centred 1.5 up so
        // it rests on the node.
        GameObject thing = Kit.Make("Placed", null, StageScene.Node(floor), false);
        Kit.Box(thing, Constants.LAYER_OBSTACLE, tag, new Vector3(0f, 1.5f, 0f), new Vector3(3f, 3f, 3f));
        // obType is set before SetActive(true), so anything that runs on activation reads the
        // chosen kind.
        thing.AddComponent<ObstacleType>().obType = kind;
        thing.SetActive(true);
    }

    [Theory]
    [InlineData(ObstacleType.OBSTACLE_TYPE.MINI_BLADE, true)]
    [InlineData(ObstacleType.OBSTACLE_TYPE.CRATE, false)]
    public void AnObstacleCostsPowerAndKnocksBackByItsKind(ObstacleType.OBSTACLE_TYPE kind, bool knockback)
    {
        // Placed at floor 8 at 3 s; frames then run until the robot is damaged or 6 s pass.
        Play(3f);
        PlaceAhead(8, "Obstacle", kind);
        while (!Robot.damageState && Time.time < 6f) Engine.Frame(1f / 60f);
        int hitAt = RobotFloor;
        // The hit is expected on floors 6 to 8, at or before the obstacle's node.
        Assert.InRange(hitAt, 6, 8);
        Assert.True(Robot.animateObject.IsPlaying("WallHit"));
        Assert.True(Screens.screenGameFX.flashSpriteAni.IsPlaying("GameFlashDamage"));
        // Damage lasts more than 0.4 s and less than 0.6 s; only the mini blade pushes the robot
        // back to a lower floor.
        Run("wait 0.4");
        Assert.True(Robot.damageState);
        Assert.Equal(knockback, RobotFloor < hitAt);
        Run("wait 0.2");
        Assert.False(Robot.damageState);
        // One hit: 100 down to 66.
        AssertPower(66);
    }

    [Fact]
    public void ADeadZoneEndsTheRun()
    {
        // On a level without sprockets, so that the loss would otherwise count as perfect.
        Load(Constants.SCENE_LEVEL_01);
        // Every object with a Sprocket is switched off; ToList takes the list before the changes.
        foreach (GameObject sprocket in Engine.Objects.Where(go => go.GetComponent<Sprocket>()).ToList()) sprocket.SetActive(false);
        // The scene is already loaded, so Play keeps the disabled sprockets.
        Play(3f);
        PlaceAhead(8, "DeadZone", ObstacleType.OBSTACLE_TYPE.NONE);
        WaitUntil(6f);
        Assert.Equal(MainGame.GAME_STATE.GAME_LOST, Game.gameState);
        Assert.True(Screens.screenGameLevelComplete.screenLose.activeSelf);
        // A loss with no sprockets left must not mark the level perfect.
        Assert.False(GameProgress.perfectLevel1);
    }

    [Theory]
    [InlineData(StageScene.RaisedRail, "rail20", 0f, -60f, true)]
    [InlineData(StageScene.LoweredRail, "rail35", 0f, 60f, true)]
    [InlineData(StageScene.SideRail, "rail50", 60f, 0f, false)]
    public void AMisplacedRailSwipedTheRightWaySlidesInAndLocks(int floor, string act, float dx, float dy, bool colourMesh)
    {
        // Play stops 0.1 s before that rail's act and skips it, so the rail is still out of place.
        float at = Acts.First(a => a.what == act).at;
        Play(at - 0.1f, act);
        FloorSegment rail = Floor(floor);
        // The side rail case runs without a colour mesh, so the slide must work when
        // colorTargetMesh is null.
        if (!colourMesh) rail.colorTargetMesh = null;
        // A swipe the wrong way leaves the body off its place.
        Swipe(rail.name + "Touch", -dx, -dy);
        Assert.NotEqual(Vector3.zero, rail.body.localPosition);

        // The right way slides it in: body at zero, touch and track colliders off, and the lock
        // sound.
        Swipe(rail.name + "Touch", dx, dy);
        Assert.Equal(Vector3.zero, rail.body.localPosition);
        Assert.False(rail.touchCollider.activeSelf);
        Assert.False(rail.trackCollider.activeSelf);
        Assert.Contains("audio: sound railLock", Output);
        // Two seconds later the robot has passed it at full power.
        WaitUntil(at + 2f);
        Assert.True(rail.floorCount.playerPassed);
        AssertPower(100);
    }

    [Fact]
    public void RailsIgnoreSwipesWhileTheStageIsPaused()
    {
        Load(Constants.SCENE_LEVEL_01);
        // One second in, the countdown still pauses the stage.
        Run("wait 1");
        Swipe("Floor020Touch", 0, -60);
        // The raised rail stays at its start, 10 units up.
        Assert.Equal(new Vector3(0f, 10f, 0f), Floor(StageScene.RaisedRail).body.localPosition);
    }

    [Fact]
    public void ATappedCrateBreaksWithItsAnimationAndFlipbook()
    {
        // Just after the crate act at 14.3 s.
        Play(14.4f);
        FloorSegment crate = Floor(StageScene.CrateFloor);
        Assert.False(crate.crateObject.activeSelf);
        // The crate hides while its destroy clip and flipbook effect play.
        Assert.True(crate.crateAnimation.IsPlaying(crate.crateAnimationDestroy));
        Assert.True(crate.crateFXObject.activeSelf);
        Assert.True(crate.crateFXImageSeq.animate);
        Assert.Contains("audio: sound crateExplode", Output);
        WaitUntil(16f);
        // The robot then passes the crate floor unhurt.
        Assert.True(crate.floorCount.playerPassed);
        AssertPower(100);
    }

    [Fact]
    public void ACrateTheRobotRunsIntoBreaksWithItsEffectsAndHurtsIt()
    {
        // The crate act is skipped, so the robot meets the crate by 16 s.
        Play(16f, "crate");
        FloorSegment crate = Floor(StageScene.CrateFloor);
        Assert.False(crate.crateObject.activeSelf);
        // Run into, the crate shows crateEffects rather than the flipbook object, and costs one
        // hit.
        Assert.True(crate.crateEffects.activeSelf);
        Assert.False(crate.crateFXObject.activeSelf);
        Assert.Contains("audio: sound crateExplode", Output);
        AssertPower(66);
    }

    [Fact]
    public void ASpringBladeDraggedPastHalfSnapsDownTurnsSafeAndSpringsBackWhenReleased()
    {
        // Play stops before the spring act at 16.6 s, so the test drives the blade itself.
        Play(15.6f);
        SpringBlade spring = Floor(StageScene.SpringFloor).springBladeObject;
        // A 30-pixel pull leaves the blade between 6 and 8 up, still not safe.
        Drag("SpringBladeTouch", 0, -30);
        Run("wait 0.6");
        Assert.InRange(spring.blade.localPosition.y, 6f, 8f);
        Assert.NotSame(spring.materialSafe, spring.colorTargetMesh.material);

        // The finger moves a further 60 pixels down from where the drag left it; the blade snaps
        // under 0.5, both meshes take the safe material and the particles turn green.
        Engine.SetTouches(Input.mousePosition + new Vector3(0f, -60f, 0f));
        Run("wait 0.6");
        Assert.True(spring.blade.localPosition.y < 0.5f);
        Assert.Same(spring.materialSafe, spring.colorTargetMesh.material);
        Assert.Same(spring.materialSafe, spring.colorRing4Mesh.material);
        Assert.Equal(new Color(0f, 0.5f, 0.15f), spring.particles.main.startColor);

        // On release the blade springs back above 9 with the default material and white particles.
        Run("release", "wait 0.6");
        Assert.True(spring.blade.localPosition.y > 9f);
        Assert.Same(spring.materialDefault, spring.colorTargetMesh.material);
        Assert.Equal(Color.white, spring.particles.main.startColor);

        // Left up, it knocks the robot back.
        WaitUntil(18.3f);
        AssertPower(66);
        // One hit, 66 power, and the robot ends on a floor below the spring's.
        Assert.True(RobotFloor < StageScene.SpringFloor);
    }

    [Fact]
    public void MiniBladesScrollWithTheDragCoastToAStopAndWrapOutOfTheirBand()
    {
        // Just before the mini-blade act at 21.3 s; the test does that swipe itself.
        Play(21.2f);
        MiniBlade strip = Floor(StageScene.MiniBladeFloor).miniBladeObject;
        // Heights before the swipe, to show the strip moved.
        float[] before = strip.blades.Select(b => b.transform.localPosition.y).ToArray();
        Swipe("MiniBladeTouch", 0, 150, 0.1f);
        // Right after the swipe the strip is scrolling and the first blade has risen more than 5
        // units.
        Assert.Equal(MiniBlade.BLADE_STATE.SCROLL, strip.currentState);
        Assert.True(strip.blades[0].transform.localPosition.y > before[0] + 5f);

        // By 24 s it has coasted to a stop.
        WaitUntil(24f);
        Assert.Equal(MiniBlade.BLADE_STATE.IDLE, strip.currentState);
        foreach (GameObject blade in strip.blades)
        {
            float y = blade.transform.localPosition.y;
            Assert.InRange(y, -19f, 53f);
            // Every blade stays within -19 to 53, and is shown only strictly between -4 and 38.
            Assert.Equal(y > -4f && y < 38f, blade.activeSelf);
        }
        // At least one blade has wrapped out of the shown band.
        Assert.Contains(strip.blades, b => !b.activeSelf);
        Assert.True(Floor(StageScene.MiniBladeFloor).floorCount.playerPassed);
        AssertPower(100);
    }

    [Theory]
    [InlineData(7, true)]
    [InlineData(2, false)]
    public void ATapGateOpensForTheRobotOnlyAtPowerThree(int taps, bool opens)
    {
        // Just before the gate act at 19.0 s.
        Play(18.9f);
        TapGate gate = Floor(StageScene.GateFloor).tapGateObject;
        // A touchable with no parent is no one's tap.
        Transform view = Camera.main.transform;
        // Set 5 units in front of the camera so a touch hits it.
        GameObject loose = Kit.Make("Loose", null, view.position + view.forward * 5f);
        Kit.Box(loose, Constants.LAYER_TOUCH, "Untagged", Vector3.zero, Vector3.one);
        Run("touch Loose", "wait 0.05", "release", "wait 0.05");
        // Switched off so it cannot catch the gate taps.
        loose.SetActive(false);
        for (int i = 0; i < taps; i++)
        {
            Run("touch TapGateTouch", "wait 0.05", "release", "wait 0.05");
            // After the third tap the second gate light shows open; the fourth shuts it again.
            if (i == 2) Assert.Same(gate.gate2OpenMaterial, gate.gate2Renderer.material);
            if (i == 3) Assert.Same(gate.gate2ShutMaterial, gate.gate2Renderer.material);
        }
        // By 20.3 s the gate animation, frame material and obstacle collider show whether it
        // opened; 7 taps are expected to open it and 2 not.
        WaitUntil(20.3f);
        Assert.Equal(opens, gate.gateAnimation.IsPlaying(gate.gateAnimationClip.name));
        Assert.Equal(opens, gate.frameRenderer.material == gate.frameOpenMaterial);
        Assert.Equal(!opens, gate.colliderObstacle.activeSelf);
        WaitUntil(20.8f);
        // A closed gate costs one hit.
        AssertPower(opens ? 100 : 66);
    }

    [Fact]
    public void ATappedSprocketFollowsTheRobotAndIsPickedUp()
    {
        // Rail 20 is skipped, so one hit has brought power to 66 before the tap.
        Play(8.2f, "rail20");
        AssertPower(66);
        Tap("Sprocket");
        Run("wait 1");
        Assert.Equal(1, Game.GetSprocketsCollected());
        Assert.Equal("01", Screens.screenGameHud.sprocketCountText.GetComponent<TMPro.TextMeshPro>().text);
        // The sprocket adds 4 power, 66 to 70.
        AssertPower(70);
        // The one sprocket no longer idle is the picked one, now COMPLETE with its effects on.
        Sprocket sprocket = GameStage.instance.sprocketContainer.GetComponentsInChildren<Sprocket>().First(s => s.GetCurrentState() != Sprocket.SPROCKET_STATES.IDLE);
        Assert.Equal(Sprocket.SPROCKET_STATES.COMPLETE, sprocket.GetCurrentState());
        Assert.True(sprocket.sprocketEffects.activeSelf);
        int passed = GameObject.Find("GameFloor").GetComponentsInChildren<FloorCount>().Count(f => f.playerPassed && f.GetFloorType() == 0);
        // The asserted score counts only type 0 floors, 10 each, beside the sprocket's 250.
        Assert.Equal(250 + 10 * passed, Game.GetScore());
    }

    [Fact]
    public void ATapMarkerFollowsTheFingerInPlayAndHidesOnRelease()
    {
        Load(Constants.SCENE_LEVEL_01);
        GameObject spot = Screens.screenGameFX.tapSpot;
        // Half a second into the countdown a touch shows no marker.
        Run("touch 300 200", "wait 0.5");
        Assert.False(spot.activeSelf);
        // At 4.1 s the run plays, and the marker follows the finger to (400, 500).
        Run("release", "wait 3.6", "touch 300 200", "wait 0.2", "touch 400 500", "wait 0.2");
        Assert.True(spot.activeSelf);
        // The marker's local position matches the touch less (640, 360): 400 - 640 = -240 and 500
        // - 360 = 140.
        AssertNear(new Vector3(-240f, 140f, 0f), spot.transform.localPosition);
        Run("release", "wait 0.4");
        Assert.False(spot.activeSelf);
        // A new press: there on its first frame.
        Run("touch 900 500", "wait 0.02");
        // 900 - 640 = 260, with the same 140 for y.
        AssertNear(new Vector3(260f, 140f, 0f), spot.transform.localPosition);
    }

    [Fact]
    public void PauseShowsTheRunAndItsButtonsResumeMuteRetryAndLeave()
    {
        // 4.5 s is just after the countdown ends.
        Play(4.5f);
        Run("click ScreenGameHud.SelectPause");
        ScreenGamePause pause = Screens.screenGamePause;
        Assert.True(GameStage.instance.gamePaused);
        Assert.Equal("LEVEL 01", pause.levelText.text);
        // The pause screen shows the current score in five digits.
        Assert.Equal(Game.GetScore().ToString("D5"), pause.scoreText.text);
        Assert.True(pause.spriteMusicOn.gameObject.activeSelf);

        // Muting swaps the music sprites, and the click sound of the button itself is logged as
        // muted.
        Run("click ScreenGamePause.SelectMusicToggle");
        Assert.True(pause.spriteMusicOff.gameObject.activeSelf);
        Assert.False(pause.spriteMusicOn.gameObject.activeSelf);
        Assert.Contains("audio: sound mouseClick (muted)", Output);
        // Unmute and resume: the stage runs again and the music resumes.
        Run("click ScreenGamePause.SelectMusicToggle", "click ScreenGamePause.SelectBack");
        Assert.False(GameStage.instance.gamePaused);
        Assert.True(Screens.screenGameHud.gameObject.activeSelf);
        Assert.Contains("audio: resume game", Output);

        // A retry just after the countdown ended: the robot waits for the new one.
        Run("click ScreenGameHud.SelectPause", "click ScreenGamePause.SelectRetry", "wait 0.1");
        Assert.Equal(0, Game.GetScore());
        Assert.True(Screens.screenGameCountdown.countdown3.activeSelf);
        Assert.Contains("analytics: gameRetry", Output);
        // Two seconds into the new countdown it shows 1, and the robot has not left floor 0.
        Run("wait 2");
        Assert.True(Screens.screenGameCountdown.countdown1.activeSelf);
        Assert.Equal(0, RobotFloor);

        // After the new countdown, Menu leads to the title scene set to open on stage select.
        Run("wait 2.1", "click ScreenGameHud.SelectPause", "click ScreenGamePause.SelectMenu", "wait 0.7");
        Assert.Equal(Constants.SCENE_TITLE, Engine.SceneName);
        Assert.Equal(Constants.TITLE_TRANSITION.STAGE_SELECT, Constants.titleTransition);
    }

    [Theory]
    [InlineData(1, Constants.SCENE_LEVEL_02)]
    [InlineData(9, Constants.SCENE_LEVEL_09)]
    public void NextStageLoadsTheFollowingStageAndAfterTheLastShowsTheGameComplete(int stage, string scene)
    {
        Load("stg_HC_monorail_lev_" + stage);
        Run("wait 0.1");
        // Stage 1 moves to the level 2 scene and stage number 2; after stage 9 the scene stays
        // level 9 and the game-complete screen shows without scoring.
        Game.GoToNextStage();
        Run("wait 0.7");
        Assert.Equal(scene, Engine.SceneName);
        if (stage == 9)
        {
            Assert.True(Screens.screenGameLevelComplete.screenGameWin.activeSelf);
            Assert.False(Screens.screenGameLevelComplete.scoringGroup.activeSelf);
        }
        else Assert.Equal(2, Game.GetStageNum());
    }

    [Fact]
    public void ATutorialShowsOncePausingTheRunUntilItsButton()
    {
        // 6 s is before the tutorial act at 6.5 s, so the tutorial is still up.
        Play(6f);
        Assert.True(Screens.screenGameTuts.gameObject.activeSelf);
        Assert.True(Named("TutorialRail").activeSelf);
        Assert.False(Named("TutorialCrate").activeSelf);
        Assert.True(GameStage.instance.gamePaused);
        Assert.Equal(StageScene.TutorialFloor, RobotFloor);
        Assert.Contains("audio: pause game", Output);
        // Showing it records the rail tutorial as viewed.
        Assert.True(GameProgress.tutorialViewedRail);

        Run("click ScreenGameTuts.SelectBack", "wait 0.5");
        Assert.False(GameStage.instance.gamePaused);
        Assert.True(RobotFloor > StageScene.TutorialFloor);

        // After a retry and 6 s, the viewed tutorial does not return.
        Run("click ScreenGameHud.SelectPause", "click ScreenGamePause.SelectRetry", "wait 6");
        Assert.False(Screens.screenGameTuts.gameObject.activeSelf);
        Assert.True(RobotFloor > StageScene.TutorialFloor);
    }

    [Fact]
    public void SoundControllerLoopsOneMusicAndMutesMusicAndSounds()
    {
        // The controller is one shared object.
        SoundController sound = SoundController.GetSoundController();
        Assert.Same(sound, SoundController.GetSoundController());
        sound.PlayMusic("title");
        // The second PlayMusic of the same track logs nothing; switching to another stops the
        // first.
        sound.PlayMusic("title");
        sound.PauseMusic();
        sound.ResumeMusic();
        sound.PlayMusic("game");
        Assert.Equal("audio: play title (loop)|audio: pause title|audio: resume title|audio: stop title|audio: play game (loop)",
            string.Join("|", Output.Trim().Split('\n').Select(l => l.Trim())));

        // MuteToggle returns the new mute state: true when muted.
        Assert.True(sound.MuteToggle());
        sound.PlaySound("railLock", 1f);
        Assert.Contains("audio: sound railLock (muted)", Output);
        Assert.False(sound.MuteToggle());
        sound.StopMusic();
        Assert.EndsWith("audio: stop game", Output.Trim());
    }

    [Fact]
    public void ARippleFlashesTheFloorsOutwardFromOne()
    {
        Load(Constants.SCENE_LEVEL_01);
        Run("wait 0.1");
        Material near = Floor(10).colorTargetMesh.material, far = Floor(14).colorTargetMesh.material;
        // At 0.15 s floor 10, where the ripple starts, has a blue part between 0 and 1, while
        // floor 14, four floors away, is full blue; 0.4 s later floor 14 is black.
        Floor(10).StartRipple();
        Run("wait 0.15");
        Color nearColor = near.GetColor("_ColorAdditive");
        Assert.True(nearColor.b > 0f && nearColor.b < 1f);
        Assert.Equal(Color.blue, far.GetColor("_ColorAdditive"));
        Run("wait 0.4");
        Assert.Equal(Color.black, far.GetColor("_ColorAdditive"));

        // From floor 14 the order reverses: floor 10 is full blue at 0.15 s.
        GameFloor.instance.StartRipple(14);
        Run("wait 0.15");
        Assert.Equal(Color.blue, near.GetColor("_ColorAdditive"));
    }

    [Theory]
    [InlineData(ImageSequence.ANIMATE_STYLE.LOOP, ImageSequence.PLAY_DIRECTION.FORWARD, "2312")]
    [InlineData(ImageSequence.ANIMATE_STYLE.LOOP, ImageSequence.PLAY_DIRECTION.REVERSE, "3213")]
    [InlineData(ImageSequence.ANIMATE_STYLE.PLAY_ONCE, ImageSequence.PLAY_DIRECTION.FORWARD, "2333")]
    [InlineData(ImageSequence.ANIMATE_STYLE.PING_PONG, ImageSequence.PLAY_DIRECTION.FORWARD, "2321")]
    public void AFlipbookStepsItsFramesAtItsRate(ImageSequence.ANIMATE_STYLE style, ImageSequence.PLAY_DIRECTION direction, string frames)
    {
        // Made inactive and switched on only after the frames and settings are in.
        GameObject go = Kit.Make("Flipbook", null, Vector3.zero, false);
        Material material = Kit.Mesh(go).material;
        ImageSequence sequence = go.AddComponent<ImageSequence>();
        sequence.style = style;
        sequence.direction = direction;
        sequence.framerate = 10f;
        bool completed = false;
        // OnComplete is private, so the listener is added through reflection.
        UnityEngine.Events.UnityEvent onComplete = (UnityEngine.Events.UnityEvent)typeof(ImageSequence)
            .GetField("OnComplete", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(sequence);
        onComplete.AddListener(() => completed = true);
        for (int i = 1; i <= 3; i++) sequence.frames.Add(new Texture2D(1, 1) { name = i.ToString() });
        go.SetActive(true);
        // A half frame of 0.05 s first, so each later 0.1 s frame lands in the middle of a 10 fps
        // frame.
        Engine.Frame(0.05f);

        string shown = "";
        // Four frames: loop forward gives 2312, reverse 3213, play once stops on 3 and completes,
        // ping-pong turns at 3 for 2321.
        for (int i = 0; i < 4; i++)
        {
            Engine.Frame(0.1f);
            shown += material.GetTexture("_MainTex").name;
        }
        Assert.Equal(frames, shown);
        Assert.Equal(style == ImageSequence.ANIMATE_STYLE.PLAY_ONCE, completed);
    }

    [Theory]
    [InlineData(3, Constants.SCENE_LEVEL_03)]
    [InlineData(12, Constants.SCENE_LEVEL_01)]
    [InlineData(42, Constants.SCENE_LEVEL_01)]
    public void TheStageLoaderLoadsTheStagesScene(int stage, string scene)
    {
        new GameObject("Loader").AddComponent<GameStageLoader>().LoadStage(stage);
        // Stage 3 loads level 3; stages 12 and 42 fall back to level 1.
        Assert.Equal(scene, Engine.SceneName);
    }
}
