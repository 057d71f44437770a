/*
 * Builds a stage scene in code: screens, game controllers, a floor segment at each node of a
 * descending spiral, the robot, the camera rig and the sprockets. Register maps each stage's scene
 * name to Build with its stage number. FloorType gives the feature code for a floor index, and
 * BuildSegment uses it to pick which builder adds colliders and components. Node and Facing place
 * every segment, the robot and the camera track on the same spiral, so changing the spiral
 * constants moves all of them together. Build wires the new components into the MainGame and
 * GameStage fields.
 */
using StandIn;
using UnityEngine;
using static Kit;

/// A stage scene (Constants.SCENE_LEVEL_01 to _09): the screens, MainGame, GameStage, a floor with a
/// segment under every node of the robot's spiral path, the robot, the camera track and sprockets.
/// Near the start, between plain floors, stand the features that cost the robot power when left as
/// they are: a misplaced rail of each type, a crate, a spring blade, a tap gate and mini blades.
public static class StageScene
{
    /// <summary>
    /// The floor indices below must stay under FloorCount.
    /// </summary>
    public const int FloorCount = 385;
    public const int TutorialFloor = 12, RaisedRail = 20, LoweredRail = 35, SideRail = 50, CrateFloor = 65,
        SpringFloor = 80, GateFloor = 95, MiniBladeFloor = 110, FinishFloor = 375;
    /// <summary>
    /// A sprocket floats 5 units above each of these floors.
    /// </summary>
    public static readonly int[] SprocketFloors = { 28, 58, 88 };

    // The spiral that CamTrack and MainRobotControls both follow.
    const float Radius = 88f, ArcLength = 6.219f, Slope = 2.45f;

    public static void Register()
    {
        // The loop value is copied into stageNum because a C# for-loop variable is shared by every
        // lambda. Without the copy, every scene would build stage STAGE_COUNT + 1.
        for (int stage = 1; stage <= Constants.STAGE_COUNT; stage++)
        {
            int stageNum = stage;
            // Scene names end in the stage number, e.g. "stg_HC_monorail_lev_3".
            Engine.RegisterScene("stg_HC_monorail_lev_" + stage, () => Build(stageNum));
        }
    }

    public static Vector3 Node(int i)
    {
        // Each node sits ArcLength further round a circle of radius Radius and Slope lower. The
        // angle step is 6.219 / 88 ≈ 0.0707 rad, so a full turn is about 89 nodes. Node(0) = (88,
        // 0, 0) and Node(1) ≈ (87.78, -2.45, -6.21).
        float angle = -ArcLength / Radius * i;
        return new Vector3(Radius * Mathf.Cos(angle), -Slope * i, Radius * Mathf.Sin(angle));
    }

    static Quaternion Facing(int i)
    {
        float angle = -ArcLength / Radius * i;
        // (sin a, 0, -cos a) is the horizontal tangent in the direction of rising i. At i = 0 it
        // faces -z, toward Node(1).
        return Quaternion.LookRotation(new Vector3(Mathf.Sin(angle), 0f, -Mathf.Cos(angle)));
    }

    public static int FloorType(int i)
    {
        // 3, 2 and 1 are misplaced rails, 4 a crate, 5 a spring blade, 6 mini blades and 7 a tap
        // gate. Floors 0 to 2 get 10 and every other floor 0.
        switch (i)
        {
            case RaisedRail: return 3;
            case LoweredRail: return 2;
            case SideRail: return 1;
            case CrateFloor: return 4;
            case SpringFloor: return 5;
            case MiniBladeFloor: return 6;
            case GateFloor: return 7;
            default: return i < 3 ? 10 : 0;
        }
    }

    public static void Build(int stageNum)
    {
        // The screens come first, so that they start before MainGame hides them.
        GameScreens screens = BuildScreens(out FadeSprite blackFade);

        MainGame game = Make("MainGame").AddComponent<MainGame>();
        game.stageNum = stageNum;
        game.blackFade = blackFade;

        GameObject stageObject = Make("GameStage");
        GameStage stage = stageObject.AddComponent<GameStage>();
        // The sprocket container is made as a child of the GameStage object.
        stage.sprocketContainer = Make("StageSprocketContainer", stageObject);
        game.gameStage = stage;

        GameObject floorObject = Make("GameFloor");
        game.gameFloor = floorObject.AddComponent<GameFloor>();
        // Segments are built in index order, so FloorNNN children sit under GameFloor in path
        // order.
        for (int i = 0; i < FloorCount; i++) BuildSegment(i, floorObject.transform);

        GameObject theo = Make("Theo", null, Node(0));
        theo.transform.rotation = Facing(0);
        // The robot's box stands on the floor: its centre is 1.5 up and it is 3.2 tall.
        Box(theo, 0, "Player", new Vector3(0f, 1.5f, 0f), new Vector3(1.5f, 3.2f, 1.5f));
        stage.mainRobotControls = theo.AddComponent<MainRobotControls>();
        // Only Run loops. The wall-hit clips play once.
        Clips(Make("shermanRot", theo), ("Run", 0.8f, true), ("WallHitTran", 0.3f, false), ("WallHit", 0.6f, false));

        // The camera rides the track behind and above, looking down the track ahead of the robot.
        GameObject track = Make("CamTrack", null, Node(0));
        CamTrack camTrack = track.AddComponent<CamTrack>();
        camTrack.floor = floorObject.transform;
        // The camera sits 9 up and 16 back in track space, turned 180° and pitched down 22°.
        GameObject camera = Make("MainCamera", track.transform, new Vector3(0f, 9f, 16f));
        camera.tag = "MainCamera";
        camera.transform.localEulerAngles = new Vector3(22f, 180f, 0f);
        game.gameCamera = camera.AddComponent<Camera>();
        game.camMount = camera.AddComponent<CamMount>();
        game.camMount.camTrack = camTrack;

        foreach (int floor in SprocketFloors)
        {
            GameObject sprocketObject = Make("Sprocket", null, Node(floor) + new Vector3(0f, 5f, 0f));
            // Sprockets use the collect layer and the "sprocket" tag, with a 2.5-unit box.
            Box(sprocketObject, Constants.LAYER_COLLECT, "sprocket", Vector3.zero, new Vector3(2.5f, 2.5f, 2.5f));
            Sprocket sprocket = sprocketObject.AddComponent<Sprocket>();
            sprocket.sprocketObject = Make("SprocketObject", sprocketObject);
            // The effects child starts inactive.
            sprocket.sprocketEffects = Make("SprocketEffects", sprocketObject, false);
        }
    }

    static void BuildSegment(int i, Transform floor)
    {
        int type = FloorType(i);
        // Names are zero-padded to three digits, e.g. "Floor007".
        GameObject segment = Make("Floor" + i.ToString("000"), floor, Node(i));
        segment.transform.rotation = Facing(i);
        FloorSegment floorSegment = segment.AddComponent<FloorSegment>();
        floorSegment.floorID = i;
        floorSegment.SetSegInfo(type, 1);
        // Only this one floor carries a tutorial, the rail one.
        if (i == TutorialFloor) floorSegment.tutType = GameTuts.TUTORIAL.RAIL;

        // A misplaced rail starts out of place: raised, lowered or out to the side.
        Vector3 outOfPlace = type == 3 ? new Vector3(0f, 10f, 0f) : type == 2 ? new Vector3(0f, -10f, 0f)
            : type == 1 ? new Vector3(-10f, 0f, 0f) : Vector3.zero;
        // The body's offset is zero for every floor except the misplaced rails.
        GameObject body = Make("Body", segment.transform, outOfPlace);
        // The box's top face lies at the body's origin. At 6.4 long against a node spacing of
        // 6.219, neighbouring segments overlap by about 0.18, leaving no gap.
        Box(body, Constants.LAYER_RAIL, "floorSeg", new Vector3(0f, -0.5f, 0f), new Vector3(2.4f, 1f, 6.4f));
        floorSegment.body = body.transform;
        floorSegment.colorTargetMesh = Mesh(body, "Rail");
        floorSegment.floorCount = body.AddComponent<FloorCount>();
        floorSegment.floorCount.floorSegment = floorSegment;

        if (type >= 1 && type <= 3)
        {
            // Under the missing rail the robot walks on a bare track that hurts it.
            floorSegment.trackCollider = Make("TrackCollider", segment);
            Box(floorSegment.trackCollider, Constants.LAYER_RAIL, "Untagged", new Vector3(0f, -0.5f, 0f), new Vector3(2.4f, 1f, 6.4f));
            // The touch box sits on the misplaced rail itself, not at the track, and is larger
            // than the rail (6 by 6 by 7) to give an easy target.
            floorSegment.touchCollider = Make(segment.name + "Touch", segment.transform, outOfPlace);
            Box(floorSegment.touchCollider, Constants.LAYER_TOUCH, "Untagged", Vector3.zero, new Vector3(6f, 6f, 7f));
            floorSegment.railOutFXObject = Make("RailOutFX", segment);
            floorSegment.railOutTrailFXObject = Make("RailOutTrailFX", segment);
        }
        else if (type == 4) BuildCrate(segment, floorSegment);
        else if (type == 5) BuildSpringBlade(segment, floorSegment);
        else if (type == 6) BuildMiniBlade(segment, floorSegment);
        else if (type == 7) BuildTapGate(segment, floorSegment);

        // The run is won here, before the robot, slowed, would run past the path's end.
        if (i == FinishFloor) Box(Make("Finish", segment), 0, "Finish", new Vector3(0f, 1.5f, 0f), new Vector3(4f, 3f, 1f));
    }

    static ObstacleType Obstacle(GameObject go, ObstacleType.OBSTACLE_TYPE kind, Vector3 center, Vector3 size)
    {
        // Every obstacle shares the obstacle layer and the "Obstacle" tag. Only obType tells the
        // kinds apart.
        Box(go, Constants.LAYER_OBSTACLE, "Obstacle", center, size);
        ObstacleType obstacle = go.AddComponent<ObstacleType>();
        obstacle.obType = kind;
        return obstacle;
    }

    static void BuildCrate(GameObject segment, FloorSegment floorSegment)
    {
        GameObject crate = Make("Crate", segment);
        // The crate's own box is on the touch layer and is what a tap hits. Tap2Destroy is linked
        // back to the segment.
        Box(crate, Constants.LAYER_TOUCH, "Untagged", new Vector3(0f, 1.5f, 0f), new Vector3(3f, 3f, 3f));
        crate.AddComponent<Tap2Destroy>().floorSegment = floorSegment;
        floorSegment.crateObject = crate;
        floorSegment.crateCollision = Make("CrateCollision", crate);
        // A separate child with the same box is what the robot runs into.
        Obstacle(floorSegment.crateCollision, ObstacleType.OBSTACLE_TYPE.CRATE, new Vector3(0f, 1.5f, 0f), new Vector3(3f, 3f, 3f));
        floorSegment.crateEffects = Make("CrateEffects", segment, false);
        // The clip is named after the segment's crateAnimationDestroy value, so the segment can
        // play it by that name.
        floorSegment.crateAnimation = Clips(Make("CrateDebris", segment), (floorSegment.crateAnimationDestroy, 0.5f, false));
        floorSegment.crateFXObject = Make("CrateFX", segment, false);
        Mesh(floorSegment.crateFXObject, "CrateFX");
        floorSegment.crateFXImageSeq = floorSegment.crateFXObject.AddComponent<ImageSequence>();
        floorSegment.crateFXImageSeq.style = ImageSequence.ANIMATE_STYLE.PLAY_ONCE;
        floorSegment.crateFXImageSeq.framerate = 24f;
        // Four 1×1 frames at 24 fps play once in about 0.17 s.
        for (int frame = 1; frame <= 4; frame++)
            floorSegment.crateFXImageSeq.frames.Add(new Texture2D(1, 1) { name = "crateFX" + frame });
    }

    static void BuildSpringBlade(GameObject segment, FloorSegment floorSegment)
    {
        GameObject springObject = Make("SpringBlade", segment);
        SpringBlade spring = springObject.AddComponent<SpringBlade>();
        floorSegment.springBladeObject = spring;
        GameObject blade = Make("Blade", springObject);
        spring.blade = blade.transform;
        // Up, the blade's edge stands across the track; pulled down, it sinks below it.
        Obstacle(Make("BladeEdge", blade), ObstacleType.OBSTACLE_TYPE.SPRING_PATCH, new Vector3(0f, -8f, 0f), new Vector3(3f, 2f, 2f));
        spring.colorTargetMesh = Mesh(blade, "SpringBlade");
        spring.colorRing1Mesh = Mesh(Make("Ring1", blade), "SpringBlade");
        spring.colorRing2Mesh = Mesh(Make("Ring2", blade), "SpringBlade");
        spring.colorRing3Mesh = Mesh(Make("Ring3", blade), "SpringBlade");
        spring.colorRing4Mesh = Mesh(Make("Ring4", blade), "SpringBlade");
        spring.materialDefault = new Material("SpringBladeDefault");
        spring.materialSafe = new Material("SpringBladeSafe");
        spring.particles = Make("SpringParticles", springObject).AddComponent<ParticleSystem>();
        // The touch box floats 3 units up on the spring object, not on the blade.
        Box(Make("SpringBladeTouch", springObject.transform, new Vector3(0f, 3f, 0f)), Constants.LAYER_TOUCH, "Untagged", Vector3.zero, new Vector3(6f, 6f, 4f));
    }

    static void BuildMiniBlade(GameObject segment, FloorSegment floorSegment)
    {
        // The strip scrolls up and down across the track; the blade at 0 stands in the robot's way.
        GameObject stripObject = Make("MiniBlade", segment.transform, new Vector3(0f, 1f, 0f));
        MiniBlade strip = stripObject.AddComponent<MiniBlade>();
        floorSegment.miniBladeObject = strip;
        strip.bladeFrame = Make("BladeFrame", stripObject);
        // The three blades sit at 0, 18 and 36 on the strip.
        for (int b = 0; b < 3; b++)
        {
            GameObject blade = Make("MiniBladeEdge" + b, stripObject.transform, new Vector3(0f, b * 18f, 0f));
            Obstacle(blade, ObstacleType.OBSTACLE_TYPE.MINI_BLADE, Vector3.zero, new Vector3(3f, 2f, 1f));
            strip.blades.Add(blade);
        }
        GameObject touch = Make("MiniBladeTouch", stripObject.transform, new Vector3(0f, 8f, 0f));
        // Centred at 8 and 24 tall, the touch box spans -4 to 20 on the strip, covering the blades
        // at 0 and 18 but not at 36.
        strip.interactCollider = Box(touch, Constants.LAYER_TOUCH, "Untagged", Vector3.zero, new Vector3(6f, 24f, 3f));
    }

    static void BuildTapGate(GameObject segment, FloorSegment floorSegment)
    {
        GameObject gateObject = Make("TapGate", segment);
        TapGate gate = gateObject.AddComponent<TapGate>();
        floorSegment.tapGateObject = gate;
        gate.frameOpenMaterial = new Material("FrameOpen");
        gate.frameShutMaterial = new Material("FrameShut");
        gate.gate1OpenMaterial = new Material("Gate1Open");
        gate.gate2OpenMaterial = new Material("Gate2Open");
        gate.gate3OpenMaterial = new Material("Gate3Open");
        gate.gate1ShutMaterial = new Material("Gate1Shut");
        gate.gate2ShutMaterial = new Material("Gate2Shut");
        gate.gate3ShutMaterial = new Material("Gate3Shut");
        GameObject frame = Make("Frame", gateObject);
        // The frame starts with the shut material.
        gate.frameRenderer = Mesh(frame, "FrameShut");
        gate.gate1Renderer = Make("Gate1", frame).AddComponent<SkinnedMeshRenderer>();
        gate.gate2Renderer = Make("Gate2", frame).AddComponent<SkinnedMeshRenderer>();
        gate.gate3Renderer = Make("Gate3", frame).AddComponent<SkinnedMeshRenderer>();
        gate.gateAnimationClip = Clip("GateOpen", 0.6f);
        gate.gateAnimation = frame.AddComponent<Animation>();
        // The clip is added under its own name, "GateOpen", lasting 0.6 s.
        gate.gateAnimation.AddClip(gate.gateAnimationClip, gate.gateAnimationClip.name);
        // The robot reaches the check just before the gate's own obstacle.
        GameObject enter = Make("TapGateEnter", gateObject.transform, new Vector3(0f, 0f, -2.5f));
        Box(enter, Constants.LAYER_OBSTACLE, "TapGateEnter", new Vector3(0f, 1.5f, 0f), new Vector3(4f, 3f, 1f));
        gate.colliderObstacle = Make("TapGateObstacle", gateObject);
        Obstacle(gate.colliderObstacle, ObstacleType.OBSTACLE_TYPE.TAP_GATE, new Vector3(0f, 1.5f, 0f), new Vector3(4f, 3f, 1f));
        gate.tapOpenFX = Make("TapOpenFX", gateObject, false);
        gate.tapOpenParticleSystem = gate.tapOpenFX.AddComponent<ParticleSystem>();
        // The touch box sits 2 units up, apart from the obstacle and enter boxes.
        Box(Make("TapGateTouch", gateObject.transform, new Vector3(0f, 2f, 0f)), Constants.LAYER_TOUCH, "Untagged", Vector3.zero, new Vector3(6f, 5f, 2f));
    }

    static GameScreens BuildScreens(out FadeSprite blackFade)
    {
        GameObject root = Make("GameScreens");
        GameScreens screens = root.AddComponent<GameScreens>();

        GameObject countdownObject = Make("ScreenGameCountdown", root);
        ScreenGameCountdown countdown = screens.screenGameCountdown = countdownObject.AddComponent<ScreenGameCountdown>();
        // Every countdown text starts hidden.
        countdown.stageNumber = Text("StageNumber", countdownObject, "", false);
        // The TextMeshPro is read from the stage number object made just above.
        countdown.stageNumberTMP = countdown.stageNumber.GetComponent<TMPro.TextMeshPro>();
        countdown.countdown3 = Text("Countdown3", countdownObject, "3", false);
        countdown.countdown2 = Text("Countdown2", countdownObject, "2", false);
        countdown.countdown1 = Text("Countdown1", countdownObject, "1", false);
        countdown.countdownGo = Text("CountdownGo", countdownObject, "GO!", false);
        countdown.blackFade = Fade("CountdownFade", countdownObject, Color.black);

        GameObject hudObject = Make("ScreenGameHud", root);
        ScreenGameHud hud = screens.screenGameHud = hudObject.AddComponent<ScreenGameHud>();
        hud.powerbarSprite = Sprite("PowerBar", hudObject);
        hud.sprocketSprite = Make("HudSprocketIcon", hudObject);
        hud.sprocketCountText = Text("HudSprockets", hudObject, "00");
        hud.scoreLabelText = Text("HudScoreLabel", hudObject, "SCORE");
        hud.scoreText = Text("HudScore", hudObject, "00000");
        hud.buttonPause = Make("ButtonPause", hudObject);

        GameObject fxObject = Make("ScreenGameFX", root);
        ScreenGameFX fx = screens.screenGameFX = fxObject.AddComponent<ScreenGameFX>();
        fx.tapSpot = Make("TapSpot", fxObject);
        fx.tapSpotArt = fx.tapSpot.AddComponent<UISprite>();
        fx.tapTrail = Make("TapTrail", fx.tapSpot);
        fx.flashSprite = Sprite("DamageFlash", fxObject);
        // The damage flash clip is named after the screen's flashSpriteAniName, so the screen can
        // play it by that name.
        fx.flashSpriteAni = Clips(fx.flashSprite.gameObject, (fx.flashSpriteAniName, 0.3f, false));

        GameObject pauseObject = Make("ScreenGamePause", root);
        ScreenGamePause pause = screens.screenGamePause = pauseObject.AddComponent<ScreenGamePause>();
        pause.levelText = TextMesh("PauseLevel", pauseObject);
        pause.scoreText = TextMesh("PauseScore", pauseObject);
        pause.spriteMusicOn = Sprite("MusicOn", pauseObject);
        pause.spriteMusicOff = Sprite("MusicOff", pauseObject);
        pause.spriteSFXOn = Sprite("SFXOn", pauseObject);
        pause.spriteSFXOff = Sprite("SFXOff", pauseObject);
        pause.pauseBG = Sprite("PauseBG", pauseObject);

        GameObject completeObject = Make("ScreenGameLevelComplete", root);
        ScreenGameLevelComplete complete = screens.screenGameLevelComplete = completeObject.AddComponent<ScreenGameLevelComplete>();
        complete.screenWin = Make("ScreenWin", completeObject);
        complete.winLabelTMP = TextMesh("WinLabel", complete.screenWin);
        complete.screenLose = Make("ScreenLose", completeObject);
        complete.loseLabelTMP = TextMesh("LoseLabel", complete.screenLose, "LEVEL FAILED");
        complete.screenGameWin = Make("ScreenGameWin", completeObject);
        Text("GameWinLabel", complete.screenGameWin, "GAME COMPLETE");
        complete.levelCompleteBG = Make("LevelCompleteBG", completeObject);
        complete.scoringGroup = Make("ScoringGroup", completeObject);
        complete.sprocketCountTMP = TextMesh("CompleteSprockets", complete.scoringGroup);
        complete.scoreTMP = TextMesh("CompleteScore", complete.scoringGroup);
        complete.perfectObject = Make("Perfect", completeObject);

        GameObject tutsObject = Make("ScreenGameTuts", root);
        ScreenGameTuts tuts = screens.screenGameTuts = tutsObject.AddComponent<ScreenGameTuts>();
        // Slot 0 is left empty, so the five tutorial screens sit at indices 1 to 5.
        tuts.tutorialScreens = new GameObject[]
        {
            null,
            Text("TutorialSprocket", tutsObject, "TAP THE SPROCKETS"),
            Text("TutorialCrate", tutsObject, "TAP THE CRATES"),
            Text("TutorialRail", tutsObject, "SWIPE THE RAILS INTO PLACE"),
            Text("TutorialSpring", tutsObject, "DRAG THE SPRING BLADES DOWN"),
            Text("TutorialTapGate", tutsObject, "TAP THE GATES THREE TIMES"),
        };

        // The stage fade starts fully clear, while the countdown's fade starts black.
        blackFade = Fade("BlackFade", root, Color.clear);
        return screens;
    }

    static FadeSprite Fade(string name, GameObject parent, Color color)
    {
        // A fade is a coloured sprite with a FadeSprite added to the same object.
        return SpriteArt(name, parent, color).gameObject.AddComponent<FadeSprite>();
    }
}
