/*
 * Exercises the game's small components one at a time: each test builds bare GameObjects with Obj
 * or Place, adds the component, then drives time and input through Engine (Frame for one frame of
 * a given length, Step for a span of time, SetTouches for fingers, DrawGizmos for the gizmo pass)
 * and checks transforms, materials or the text in Output. Gizmo shapes are read back from Output
 * lines that start with "gizmo: ", which Drawn strips and joins with "|" so one string can be
 * compared whole. Private state is reached through reflection where a test needs it.
 */
using System;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

/// Part C: the small components, each placed on an object made here.
public class ComponentTests : GameTest
{
    /// <summary>
    /// Parents first and sets position after, so at is the world position even under a parent; a
    /// null parent leaves the object at the root.
    /// </summary>
    static GameObject Obj(string name, Vector3 at = default(Vector3), Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = at;
        return go;
    }

    /// <summary>
    /// Returns the new component rather than its object; tests reach the object through gameObject
    /// or transform.
    /// </summary>
    static T Place<T>(string name, Vector3 at = default(Vector3)) where T : Component
    {
        return Obj(name, at).AddComponent<T>();
    }

    /// <summary>
    /// Each call is one frame of input at 1/60 s; with no points the touch list is empty.
    /// </summary>
    static void Touch(params Vector2[] at)
    {
        Engine.SetTouches(at);
        Engine.Frame(1 / 60f);
    }

    /// <summary>
    /// Each clip is one second long and registered under its own name, so later Play and IsPlaying
    /// calls find it by that name.
    /// </summary>
    static Animation Clips(string name, params string[] clips)
    {
        Animation anim = Obj(name).AddComponent<Animation>();
        foreach (string clip in clips) anim.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
        return anim;
    }

    /// <summary>
    /// Drops alpha so colour checks compare only red, green and blue.
    /// </summary>
    static Vector3 Rgb(Color c) { return new Vector3(c.r, c.g, c.b); }

    string Drawn()
    {
        // For example the line "  gizmo: sphere ..." trims to "gizmo: sphere ...", and
        // Substring(7) removes the seven-character prefix; with no gizmo lines the result is the
        // empty string, as the Crate case expects.
        return string.Join("|", Output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("gizmo: ")).Select(l => l.Substring(7)));
    }

    /// <summary>
    /// Position (1,2,3) and a 90 degree yaw are shared by every case: the Door line runs one unit
    /// along the turned forward, from x 1 to x 2, and Player2 and PowerCube sit 0.7 and 0.35 above
    /// y 2; Crate matches neither name nor tag and draws nothing.
    /// </summary>
    [Theory]
    [InlineData("Player2", "Untagged", "sphere (1.00, 2.70, 3.00) r=0.7 RGBA(1.000, 0.000, 0.000, 1.000)")]
    [InlineData("OldGoal", "Untagged", "wire sphere (1.00, 2.00, 3.00) r=1.2 RGBA(0.000, 0.000, 1.000, 1.000)")]
    [InlineData("MiniBot", "Untagged", "cube (1.00, 3.00, 3.00) size (1.00, 1.00, 1.00) RGBA(0.000, 0.000, 1.000, 1.000)")]
    [InlineData("PowerCube", "Untagged", "cube (1.00, 2.35, 3.00) size (0.30, 0.30, 0.30) RGBA(1.000, 0.922, 0.016, 1.000)"
        + "|wire cube (1.00, 2.35, 3.00) size (0.70, 0.70, 0.70) RGBA(0.000, 1.000, 0.000, 1.000)")]
    [InlineData("Door", "Portal", "line (1.00, 2.00, 3.00) (2.00, 2.00, 3.00) RGBA(1.000, 0.000, 0.000, 0.500)"
        + "|cube (2.00, 2.00, 3.00) size (0.30, 0.30, 0.30) RGBA(1.000, 0.000, 0.000, 0.500)")]
    [InlineData("Crate", "Untagged", "")]
    public void AttachGizmoMarksByNameOrTagInEditorOnly(string name, string tag, string shapes)
    {
        GameObject go = Obj(name, new Vector3(1, 2, 3));
        go.tag = tag;
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        go.AddComponent<AttachGizmo>();
        Engine.DrawGizmos();
        // Both the gizmo pass and this direct call run, yet each shape is expected just once.
        go.GetComponent<AttachGizmo>().OnDrawGizmos();
        Assert.Equal(shapes, Drawn());
    }

    [Fact]
    public void GizmoPassDrawsSpiralPreviewCameraPathAndBobRange()
    {
        // The spiral preview's first line, starting at (10, 0), is expected to open the Drawn
        // string.
        Place<PathManager_Layout_tool>("Layout").setPathPreview(10f, 5f, 1f, 3, true, true);
        Transform floor = Obj("Floor").transform;
        for (int i = 0; i < 3; i++) Obj("Segment", default(Vector3), floor);
        GameObject track = Obj("Track");
        // The component is added while the object is inactive, so Unity runs its Awake and
        // OnEnable only at SetActive(true), after floor and debugDrawPath are set.
        track.SetActive(false);
        track.AddComponent<CamTrack>().floor = floor;
        track.GetComponent<CamTrack>().debugDrawPath = true;
        track.SetActive(true);
        Place<PickUpItemEffect>("Item", new Vector3(1, 2, 3));
        Engine.DrawGizmos();
        string drawn = Drawn();
        Assert.StartsWith("line (10.00, 0.00, ", drawn);
        Assert.Contains(" (5.40, -2.00, -8.41) RGBA(1.000, 0.000, 0.000, 1.000)|line (88.00, ", drawn);
        Assert.Contains(" (87.12, -4.90, -12.40) RGBA(0.000, 0.000, 1.000, 1.000)|", drawn);
        // The closing red line spans y 1.70 to 2.50 at the item's x and z, the same bob limits
        // PickUpItemBobsBetweenLimitsAndSpins measures.
        Assert.EndsWith("|line (1.00, 1.70, 3.00) (1.00, 2.50, 3.00) RGBA(1.000, 0.000, 0.000, 1.000)", drawn);
    }

    [Fact]
    public void PickUpItemBobsBetweenLimitsAndSpins()
    {
        PickUpItemEffect item = Place<PickUpItemEffect>("Item", new Vector3(0, 2, 0));
        // One frame runs before the starting rotation is taken, so the measured turn begins after
        // the first frame.
        Engine.Frame(1 / 60f);
        Quaternion before = item.transform.rotation;
        // Start values lie outside any reachable height, so the first sample replaces both.
        float low = 9, high = -9;
        // 720 frames of 1/60 s cover 12 seconds of bobbing for the limits.
        for (int i = 0; i < 720; i++)
        {
            Engine.Frame(1 / 60f);
            // After 60 frames, one second; 2·acos(|dot|) is the angle between the two rotations,
            // expected at 2.2 to 2.3 times RotSpeed.
            if (i == 59)
            {
                float turned = 2 * Mathf.Acos(Mathf.Abs(Quaternion.Dot(before, item.transform.rotation))) * Mathf.Rad2Deg;
                Assert.InRange(turned, item.RotSpeed * 2.2f, item.RotSpeed * 2.3f);
            }
            low = Mathf.Min(low, item.transform.position.y);
            high = Mathf.Max(high, item.transform.position.y);
        }
        Assert.InRange(item.RotSpeed, 15, 30);
        Assert.InRange(low, 1.69f, 1.70f);
        Assert.InRange(high, 2.50f, 2.51f);
    }

    [Fact]
    public void LayoutToolDragsOrAimsWithTwoFingersAndRotateButtonToggles()
    {
        // No rotation is set, so the camera faces +z from z -10.
        Layout_tool tool = Place<Layout_tool>("Camera", new Vector3(0, 0, -10));
        Camera cam = tool.gameObject.AddComponent<Camera>();
        Touch(new Vector2(100, 100), new Vector2(300, 100));
        // Only the first finger moves, 40 pixels up; the camera is expected 0.2 lower, 0.005 world
        // units per pixel in this setup.
        Touch(new Vector2(100, 140), new Vector2(300, 100));
        AssertNear(new Vector3(0, -0.2f, -10), tool.transform.position);
        Assert.Contains("label: Camera Mode: Activated", Engine.GuiContents);
        // Lift, tap at (10, 660) and lift again to flip the rotate button; after that the same
        // two-finger touch turns the camera instead of moving it.
        Touch();
        Touch(new Vector2(10, 660));
        Touch();
        // Aim is taken before the touch: the world point under (100, 100) at depth 5, relative to
        // the camera, which the camera's forward must match afterwards.
        Vector3 aim = cam.ScreenToWorldPoint(new Vector3(100, 100, 5)) - tool.transform.position;
        Touch(new Vector2(100, 100), new Vector2(300, 100));
        AssertNear(aim.normalized, tool.transform.forward);
        AssertNear(new Vector3(0, -0.2f, -10), tool.transform.position);
    }

    [Fact]
    public void ProximityIndicatorFollowsPlayerAndAimsAtNearestMarker()
    {
        // The player sits at y 5; the indicator is expected to take that height.
        Obj("Sherman", new Vector3(0, 5, 0));
        GameObject blade = Obj("Blade");
        Obj("BridgeMarker", new Vector3(4, 8, 0), blade.transform);
        Obj("Decoy", new Vector3(0, 5, 1), blade.transform);
        Obj("BridgeMarker", new Vector3(0, 5, -10), blade.transform);
        ProximityIndicator indicator = Place<ProximityIndicator>("Indicator");
        indicator.Blade = blade;
        // This array is replaced on the first frame: its length becomes the Blade's three
        // children, decoy included, and the single Far entry is gone.
        indicator.BridgeCollection = new[] { Obj("Far", new Vector3(0, 5, 30)).transform };
        Engine.Frame(1 / 60f);
        Assert.Equal(5f, indicator.transform.position.y);
        Assert.Equal(3, indicator.BridgeCollection.Length);
        // Index 1 is the decoy at (0,5,1), one unit from (0,5,0) and nearer than the markers at 5
        // and 10 units.
        Assert.Equal(1, indicator.BridgeMarker);
        Assert.Equal(-36.87, indicator.getDirection(), 2);
    }

    [Fact]
    public void BladeRotationTurnsFromBaseAndFadesRedToWhite()
    {
        BladeRotation blade = Place<BladeRotation>("Blade");
        blade.transform.eulerAngles = new Vector3(0, 0, 30);
        Renderer own = blade.gameObject.AddComponent<MeshRenderer>();
        Renderer arm = Obj("Arm", default(Vector3), blade.transform).AddComponent<MeshRenderer>();
        Engine.Frame(1 / 60f);
        // Angles add to the base z of 30: 30 + 45 gives 75.
        blade.SetData(45, 1);
        Assert.Equal(75, blade.transform.eulerAngles.z, 3);
        // After SetData(0, 0) the next call adds to the current 75, giving 85; restart goes back
        // to the base 30, and 10 more then gives 40.
        blade.SetData(0, 0);
        blade.SetData(10, 1);
        Assert.Equal(85, blade.transform.eulerAngles.z, 3);
        blade.restart();
        Assert.Equal(30, blade.transform.eulerAngles.z, 3);
        blade.SetData(10, 1);
        Assert.Equal(40, blade.transform.eulerAngles.z, 3);

        // Disable fades the child arm from red and the object's own renderer from another colour;
        // the own renderer reaches white by 0.5 s, the arm only after 1.5 s.
        blade.StartCoroutine(blade.Disable());
        Assert.Equal(Color.red, arm.material.color);
        Assert.NotEqual(Color.red, own.material.color);
        Engine.Step(0.5f);
        Assert.True(own.material.color == Color.white && arm.material.color != Color.white);
        Engine.Step(1f);
        Assert.True(arm.material.color == Color.white);
    }

    [Fact]
    public void BridgeTriggerFadesToEndColorOncePlayerEntersThenBack()
    {
        BridgeTrigger bridge = Place<BridgeTrigger>("Bridge");
        Material material = bridge.gameObject.AddComponent<MeshRenderer>().material;
        bridge.gameObject.AddComponent<BoxCollider>();
        bridge.endColor = Color.blue;
        // A crate collider without the Player tag shares the origin and must not start the fade.
        Obj("Crate").AddComponent<BoxCollider>();
        // The player starts at x 10, away from the bridge, so the first 0.5 s leaves it white.
        GameObject player = Obj("Tank", new Vector3(10, 0, 0));
        player.tag = "Player";
        player.AddComponent<BoxCollider>();
        Engine.Step(0.5f);
        AssertNear(Rgb(Color.white), Rgb(material.color));
        player.transform.position = Vector3.zero;
        Engine.Step(1f);
        // One second after the player enters the colour is blue, and three more seconds bring it
        // back to white.
        AssertNear(Rgb(Color.blue), Rgb(material.color));
        Engine.Step(3f);
        AssertNear(Rgb(Color.white), Rgb(material.color));
    }

    [Fact]
    public void SlopefixCollectsChildrenTheirZAndSlopeOfSecond()
    {
        slopefix fix = Place<slopefix>("Spiral", new Vector3(0, 10, 0));
        // Children at y 10, 8, 6 and z 5, 6, 7.
        for (int i = 0; i < 3; i++) Obj("Segment", new Vector3(0, 10 - 2 * i, 5 + i), fix.transform);
        Engine.Frame(1 / 60f);
        Assert.Equal(fix.transform.Cast<Transform>(), fix.segments);
        // zSv is private, so it is read by reflection; it holds each child's z in child order.
        FieldInfo zSv = typeof(slopefix).GetField("zSv", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(new[] { 5f, 6f, 7f }, (float[])zSv.GetValue(fix));
        // 8 is the y of the second child, 10 - 2 × 1.
        Assert.Equal(8f, fix.getSlope());
    }

    [Fact]
    public void AnimationTestSetsEveryClipSpeed()
    {
        Animation anim = Clips("Ant", "walk", "idle");
        // Set before the first frame, which applies 0.7 to every clip's state.
        anim.gameObject.AddComponent<animationtest>().aniTime = 0.7f;
        Engine.Frame(1 / 60f);
        Assert.All(anim.Cast<AnimationState>(), s => Assert.Equal(0.7f, s.speed));
    }

    [Fact]
    public void AntMvWobblesWithFrameTime()
    {
        antMv ant = Place<antMv>("Ant");
        ant.transform.localRotation = Quaternion.Euler(0, 60, 0);
        // Two frame lengths show the angle follows the last frame's length, not the elapsed total:
        // dt 0.5 gives cos(0.75) rad × 57.3 ≈ 41.92 degrees, dt 0.1 gives cos(0.55) × 57.3 ≈
        // 48.85.
        foreach (float dt in new[] { 0.5f, 0.1f })
        {
            Engine.Frame(dt);
            Assert.Equal(Mathf.Cos(0.5f + 0.5f * dt) * Mathf.Rad2Deg, ant.transform.localEulerAngles.z, 2);
            // The yaw of 60 set at the start is kept.
            Assert.Equal(60f, ant.transform.localEulerAngles.y, 2);
        }
    }

    [Fact]
    public void TapEffectPlaysNamedClip()
    {
        Animation anim = Clips("Tap", "idle", "tap");
        // Called straight after adding, with no frame run, so the clip must start at once.
        anim.gameObject.AddComponent<tapEffect>().playAnimClip("tap");
        Assert.True(anim.IsPlaying("tap"));
    }

    [Fact]
    public void EventGrabberReturnsCurrentGuiEvent()
    {
        EventGrabber grabber = Place<EventGrabber>("Grabber");
        // A touch frame gives Event.current a value; getEvent must return that same object.
        Touch(new Vector2(10, 700));
        Assert.NotNull(Event.current);
        Assert.Same(Event.current, grabber.getEvent());
    }

    [Fact]
    public void LookAtCameraFacesMainCameraUpsideDown()
    {
        // Camera placed on +x; the sign should face it with its up axis turned downward.
        GameObject cam = Obj("Main", new Vector3(10, 0, 0));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        LookAtCamera sign = Place<LookAtCamera>("Sign");
        Engine.Frame(1 / 60f);
        AssertNear(Vector3.right, sign.transform.forward);
        AssertNear(-Vector3.up, sign.transform.up);
    }

    [Fact]
    public void UIViewportSetsCameraViewportFromCorners()
    {
        GameObject main = Obj("Main", new Vector3(0, 0, -10));
        main.tag = "MainCamera";
        Camera source = main.AddComponent<Camera>();
        UIViewport view = Place<UIViewport>("View");
        view.fullSize = 4;
        // Corners are taken from the source camera at screen (320, 540) and (960, 180); the
        // expected rect matches a 1280 by 720 screen: 320/1280 = 0.25, 180/720 = 0.25, a width of
        // 640/1280 = 0.5 and a height of 360/720 = 0.5.
        view.topLeft = Obj("TopLeft", source.ScreenToWorldPoint(new Vector3(320, 540, 10))).transform;
        view.bottomRight = Obj("BottomRight", source.ScreenToWorldPoint(new Vector3(960, 180, 10))).transform;
        Engine.Frame(1 / 60f);
        Camera cam = view.GetComponent<Camera>();
        Assert.Equal("(x:0.25, y:0.25, width:0.50, height:0.50)", cam.rect.ToString());
        // orthographicSize is expected at 2, half of fullSize 4.
        Assert.Equal(2, cam.orthographicSize, 3);
        // With a corner inactive the viewport camera is expected to switch off.
        view.topLeft.gameObject.SetActive(false);
        Engine.Frame(1 / 60f);
        Assert.False(cam.enabled);
    }

    [Theory]
    [InlineData(typeof(DestroyAfterTime))]
    [InlineData(typeof(SprocketCollect))]
    public void DestroysItsObjectAfterLife(Type type)
    {
        GameObject go = Obj("Spark");
        go.AddComponent(type);
        // Alive after 0.9 s and gone by 1.1 s, so the life lies between; Unity's == makes a
        // destroyed object equal null, which both checks use.
        Engine.Step(0.9f);
        Assert.True(go != null);
        Engine.Step(0.2f);
        Assert.True(go == null);
    }

    [Fact]
    public void GameManagerKeepsFirstInstance()
    {
        GameManager first = Place<GameManager>("First");
        // The second instance does not replace the first.
        Place<GameManager>("Second");
        Assert.Same(first, GameManager.instance);
    }

    [Fact]
    public void GameControlActivatePressClearsTouchState()
    {
        GameControl control = Place<GameControl>("Control");
        Camera cam = Place<Camera>("Camera");
        // Two presses 50 pixels apart leave a pressed state and a tap distance, both of which
        // ActivatePress must clear.
        control.touchInfo.Press(new Vector3(100, 100, 0), cam, false);
        control.touchInfo.Press(new Vector3(100, 150, 0), cam, false);
        control.ActivatePress();
        Assert.False(control.touchInfo.isPressed());
        Assert.Equal(Vector3.zero, control.touchInfo.GetTapDistance());
    }
}
