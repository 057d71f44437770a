// Engine stand-in: time, screen, input set by the host, logs and gizmos written to the output, the
// immediate-mode GUI, saved preferences in a file, blank resources, scene loading, attributes and
// events; and plain stand-ins of the analytics and ad services (no ad is ever ready by itself).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 1f / 60f;
        public static float time;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static bool isPlaying = true;
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
    }

    public static class Input
    {
        static Vector2[] touches = new Vector2[0], lastFrame = new Vector2[0];
        static bool buttonWasDown;
        static Vector3 mouse;
        static HashSet<string> keys = new HashSet<string>(), keysWereDown = new HashSet<string>();

        public static int touchCount { get { return touches.Length; } }
        public static Vector3 mousePosition { get { return mouse; } }

        public static Touch GetTouch(int index)
        {
            Vector2 delta = index >= lastFrame.Length ? Vector2.zero : touches[index] - lastFrame[index];
            return new Touch { position = touches[index], deltaPosition = delta };
        }

        public static bool GetMouseButton(int button) { return button == 0 && touches.Length > 0; }
        public static bool GetMouseButtonDown(int button) { return GetMouseButton(button) && !buttonWasDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && touches.Length == 0 && buttonWasDown; }
        public static bool GetKey(string name) { return keys.Contains(name); }
        public static bool GetKeyDown(string name) { return keys.Contains(name) && !keysWereDown.Contains(name); }

        internal static void Set(Vector2[] points)
        {
            touches = (Vector2[])points.Clone();
            if (points.Length > 0) mouse = points[0];
        }

        internal static void SetKey(string name, bool down)
        {
            if (down) keys.Add(name);
            else keys.Remove(name);
        }

        internal static void EndFrame()
        {
            lastFrame = touches;
            buttonWasDown = touches.Length > 0;
            keysWereDown = new HashSet<string>(keys);
        }

        internal static void Clear()
        {
            touches = lastFrame = new Vector2[0];
            buttonWasDown = false;
            mouse = Vector3.zero;
            keys.Clear();
            keysWereDown.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { World.Log("log: " + message); }
        public static void LogError(object message) { World.Log("error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    /// The editor's gizmos, written to the output one shape a line.
    public static class Gizmos
    {
        public static Color color = Color.white;

        static void Write(string shape) { World.Log("gizmo: " + shape + " " + color); }

        public static void DrawSphere(Vector3 center, float radius) { Write("sphere " + center + " r=" + radius.ToString(CultureInfo.InvariantCulture)); }
        public static void DrawWireSphere(Vector3 center, float radius) { Write("wire sphere " + center + " r=" + radius.ToString(CultureInfo.InvariantCulture)); }
        public static void DrawCube(Vector3 center, Vector3 size) { Write("cube " + center + " size " + size); }
        public static void DrawWireCube(Vector3 center, Vector3 size) { Write("wire cube " + center + " size " + size); }
        public static void DrawLine(Vector3 from, Vector3 to) { Write("line " + from + " " + to); }
    }

    public enum EventType { MouseDown, MouseUp, MouseDrag, Repaint }

    public class Event
    {
        public EventType type;
        public Vector2 mousePosition;
        public static Event current;
    }

    /// The immediate-mode GUI: what was drawn in the last frame is kept for the host to read, and a
    /// button is pressed on the frame that mouse button 0 goes down inside it.
    public static class GUI
    {
        internal static readonly List<string> drawn = new List<string>();

        internal static void BeginFrame()
        {
            drawn.Clear();
            Vector2 guiMouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            EventType type = Input.GetMouseButtonDown(0) ? EventType.MouseDown : Input.GetMouseButtonUp(0) ? EventType.MouseUp
                : Input.GetMouseButton(0) ? EventType.MouseDrag : EventType.Repaint;
            Event.current = new Event { type = type, mousePosition = guiMouse };
        }

        public static void Label(Rect position, string text) { drawn.Add("label: " + text); }

        public static bool Button(Rect position, string text)
        {
            drawn.Add("button: " + text);
            return Event.current != null && Event.current.type == EventType.MouseDown && position.Contains(Event.current.mousePosition);
        }
    }

    /// Saved preferences, kept in PlayerPrefs.txt in the working folder.
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(File))
                        foreach (string line in System.IO.File.ReadAllLines(File))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            System.IO.File.WriteAllLines(File, Values.Select(kv => kv.Key + "=" + kv.Value));
        }

        internal static void Forget() { values = null; }
    }

    /// There are no assets here: each path loads a blank placeholder named by it.
    public static class Resources
    {
        public static Object Load(string path) { return new GameObject(path, false); }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Object) || typeof(T) == typeof(GameObject)) return (T)Load(path);
            T blank = (T)Activator.CreateInstance(typeof(T), true);
            blank.name = path;
            return blank;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// Loads the scene at the end of the frame: every object not kept is destroyed and the
        /// scene's builder makes the new ones.
        public static void LoadScene(string sceneName) { StandIn.Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.UI
{
    /// Only named by a using directive in the scripts.
    public class Text : MonoBehaviour { }
}

namespace UnityEngine.Analytics
{
    /// Stand-in of the analytics service: each event and its data is written to the output.
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) { CustomEvent(customEventName, null); }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(kv =>
                kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}";
            World.Log("analytics: " + customEventName + data);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// Stand-in of the ad service: no ad is ever ready, unless a test's own call makes one ready.
    /// A shown ad ends on the next frame and answers through the callback.
    public static class Advertisement
    {
        static bool ready;

        public static bool IsReady() { return ready; }

        public static void Show(ShowOptions showOptions)
        {
            ready = false;
            World.Log("ad: shown");
            World.nextFrame.Add(() => showOptions?.resultCallback?.Invoke(ShowResult.Finished));
        }

        /// For tests only: one ad becomes ready.
        public static void MakeReadyForTest() { ready = true; }

        internal static void Reset() { ready = false; }
    }
}
