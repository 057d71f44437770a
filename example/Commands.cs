/*
 * Runs one line of a text script against the running game through Engine. Run splits the line into
 * words and sends each command to Engine, or to the helpers that find objects or call handlers by
 * reflection. Named picks a scene object by name prefix and is shared by touch and click. Show
 * prints the scene's visible state, screens, texts, sprites, score and level buttons, so a script
 * can check what it has done. Parse and reflection errors become one printed line, so a bad
 * command does not stop the script.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;

/// The commands of the start, one a line: wait S, touch X Y, touch NAME, release, key NAME [up],
/// click Type.Method [ARG], gizmos and show.
public static class Commands
{
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    static void Say(string line) { Engine.Output.WriteLine(line); }

    public static void Run(string line)
    {
        // A null separator splits on any whitespace. Runs of spaces give no empty words.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with '#' are skipped as comments.
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        try
        {
            switch (words[0])
            {
                case "wait": Engine.Step(float.Parse(words[1], Invariant)); break;
                case "touch": Touch(words); break;
                case "release": Engine.SetTouches(); break;
                // The key is pressed unless the third word is exactly "up", e.g. "key Space up"
                // releases it.
                case "key": Engine.SetKey(words[1], words.Length < 3 || words[2] != "up"); break;
                case "click": Click(words[1], words.Length > 2 ? words[2] : null); break;
                case "gizmos": Engine.DrawGizmos(); break;
                case "show": Show(); break;
                default: Say("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidCastException)
        {
            Say("bad command: " + line);
        }
        catch (TargetInvocationException e)
        {
            // Exceptions thrown inside a handler called by Click come wrapped, so the inner type
            // and message are the ones printed.
            Say("error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }

    /// The active object whose name begins with the given one: of several, the nearest one on
    /// screen with a collider that is on, as a finger would pick.
    static GameObject Named(string name)
    {
        // Matching is a case-sensitive prefix, so "Floor01" matches Floor010 to Floor019.
        GameObject[] found = Engine.Objects.Where(go => go.activeInHierarchy && go.name.StartsWith(name, StringComparison.Ordinal)).ToArray();
        Camera camera = Camera.main;
        if (camera == null) return found.FirstOrDefault();
        // Touchable objects sort before the rest. Within each group, the one closest to the camera
        // comes first.
        return found.OrderBy(go => Touchable(go, camera) ? 0 : 1)
            .ThenBy(go => Vector3.Distance(go.transform.position, camera.transform.position)).FirstOrDefault();
    }

    static bool Touchable(GameObject go, Camera camera)
    {
        Vector3 point = camera.WorldToScreenPoint(go.transform.position);
        Collider collider = go.GetComponent<Collider>();
        // Counts only objects with an enabled collider whose position lies in front of the camera
        // (z > 0) and inside the screen rectangle.
        return collider != null && collider.enabled && point.z > 0f && point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height;
    }

    static void Touch(string[] words)
    {
        Vector2 point;
        // Two numbers give screen coordinates, e.g. "touch 120 300". A word that is not a number,
        // or a single word, is looked up as an object name.
        if (words.Length >= 3 && float.TryParse(words[1], NumberStyles.Float, Invariant, out float x))
        {
            point = new Vector2(x, float.Parse(words[2], Invariant));
        }
        else
        {
            GameObject target = Named(words[1]);
            if (target == null) { Say("nothing named " + words[1]); return; }
            // The screen depth is dropped when the point becomes a Vector2.
            point = Camera.main.WorldToScreenPoint(target.transform.position);
            Say("touch " + target.name + " at " + point);
        }
        Engine.SetTouches(point);
    }

    static void Click(string handler, string arg)
    {
        // The handler is "Type.Method". The type is looked up by its plain name in the assembly
        // that holds MainGame.
        string[] parts = handler.Split('.');
        Type type = typeof(MainGame).Assembly.GetType(parts[0]);
        MethodInfo method = type?.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance);
        if (method == null) { Say("no handler " + handler); return; }
        // The method runs on the first active object that carries the type.
        Component component = Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
        if (component == null) { Say("no active " + parts[0]); return; }

        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        if (parameters.Length == 1)
        {
            Type wanted = parameters[0].ParameterType;
            // A Component parameter takes the object Named finds from the argument. An enum
            // parameter takes the member name. Anything else is converted with the invariant
            // culture. With no argument, Enum.Parse throws an ArgumentException, which Run reports
            // as a bad command.
            if (typeof(Component).IsAssignableFrom(wanted)) values[0] = Named(arg)?.GetComponent(wanted);
            else if (wanted.IsEnum) values[0] = Enum.Parse(wanted, arg);
            else values[0] = Convert.ChangeType(arg, wanted, Invariant);
        }
        method.Invoke(component, values);
    }

    static string Position(Transform t)
    {
        return t.position + " facing " + t.forward;
    }

    public static void Show()
    {
        Say("scene " + Engine.SceneName + " at " + Time.time.ToString("F2", Invariant) + " s");
        GameObject[] active = Engine.Objects.Where(go => go.activeInHierarchy).ToArray();
        // Only active objects whose names start with "Screen" are listed here.
        Say("screens: " + string.Join(", ", active.Where(go => go.name.StartsWith("Screen")).Select(go => go.name)));
        foreach (GameObject go in active)
        {
            TextMeshPro text = go.GetComponent<TextMeshPro>();
            // Newlines are replaced so each text prints on one line.
            if (text != null) Say("  text " + go.name + ": " + text.text.Replace("\n", " "));
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null) Say("  sprite " + go.name + ": " + sprite.color);
            UISprite ui = go.GetComponent<UISprite>();
            // Disabled UISprites are skipped. Enabled ones also show their local position.
            if (ui != null && ui.enabled) Say("  sprite " + go.name + ": " + ui.color + " at " + go.transform.localPosition);
        }

        if (MainGame.instance != null)
        {
            MainGame game = MainGame.instance;
            // The power bar is read from the right anchor's absolute offset of the HUD sprite.
            // This line needs GameScreens and GameStage instances whenever MainGame has one.
            Say("score " + game.GetScore() + ", power bar " + GameScreens.instance.screenGameHud.powerbarSprite.rightAnchor.absolute
                + ", sprockets " + game.GetSprocketsCollected() + "/" + game.GetSprocketsTotal()
                + ", state " + game.gameState + (GameStage.instance.gamePaused ? ", paused" : ""));
            if (GameScreens.instance.screenGameLevelComplete.perfectObject.activeInHierarchy) Say("  perfect badge");
            Say("robot " + Position(game.GetRobot().transform));
        }
        foreach (LevelSelectButton button in active.Select(go => go.GetComponent<LevelSelectButton>()).Where(b => b != null))
            Say("  level " + button.levelNumber + (button.lockObject.activeSelf ? " locked" : " open") + (button.perfectObject.activeSelf ? ", perfect" : ""));
        if (Camera.main != null) Say("camera " + Position(Camera.main.transform));
    }
}
