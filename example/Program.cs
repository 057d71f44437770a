using System;
using StandIn;
using UnityEngine;

/// The start: plays the engine's part. It registers the scenes, opens the title (or the scene
/// named as the argument) at 1280×720, and runs the commands read from standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        TitleScene.Register();
        StageScene.Register();
        Engine.SetScreen(1280, 720);
        Engine.LoadScene(args.Length > 0 ? args[0] : Constants.SCENE_TITLE);

        string line;
        while ((line = Console.ReadLine()) != null) Commands.Run(line);
    }
}
