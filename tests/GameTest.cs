using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The engine stand-in's world is static, as the engine's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts on an empty world with nothing saved, the scenes registered as the start
/// registers them, and the output captured; it fails if a script threw.
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        Engine.Output = output;
        Engine.SetScreen(1280, 720);
        PlayerPrefs.DeleteAll();
        GameProgress.LoadGameData();
        Constants.titleTransition = Constants.TITLE_TRANSITION.DEFAULT;
        TitleScene.Register();
        StageScene.Register();
    }

    public void Dispose()
    {
        Engine.Output = Console.Out;
        Assert.Empty(Engine.Errors);
    }

    protected string Output { get { return output.ToString(); } }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Commands.Run(command);
    }

    protected static void Load(string scene) { Engine.LoadScene(scene); }

    protected static GameObject Find(string path) { return GameObject.Find(path); }

    protected static T Find<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

    protected static GameObject Named(string prefix)
    {
        return Engine.Objects.First(go => go.name.StartsWith(prefix, StringComparison.Ordinal));
    }

    /// Touches an object, then moves the finger by (dx, dy) screen points on the next frame.
    protected static void Drag(string name, float dx, float dy)
    {
        Vector3 at = Camera.main.WorldToScreenPoint(Named(name).transform.position);
        Engine.SetTouches(at);
        Engine.Step(0.05f);
        Engine.SetTouches(new Vector2(at.x + dx, at.y + dy));
    }

    protected static void AssertNear(Vector3 expected, Vector3 actual, float within = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) <= within, "expected " + expected + ", was " + actual);
    }
}
