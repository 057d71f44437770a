// Engine stand-in: the frame loop, scene loading, messages, coroutines and trigger checks, and
// StandIn.Engine, the host entry point that the start program and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Animation> animations = new List<Animation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> errors = new List<string>();
        internal static TextWriter output = Console.Out;
        internal static bool building, inFrame;
        internal static string sceneName = "", pendingScene;
        internal static int frameCount;
        static HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Log(string line) { output.WriteLine(line); }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider col) colliders.Add(col);
            if (c is Animation anim) animations.Add(anim);
        }

        // ---- messages: found by name, public or not, in the script's class or its bases
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool HasTriggerMethod(Type type)
        {
            return Method(type, "OnTriggerEnter") != null || Method(type, "OnTriggerStay") != null || Method(type, "OnTriggerExit") != null;
        }

        internal static void Bind(MonoBehaviour mb)
        {
            mb.update = Action(mb, "Update");
            mb.lateUpdate = Action(mb, "LateUpdate");
            mb.onGUI = Action(mb, "OnGUI");
        }

        static Action Action(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0 || m.ReturnType != typeof(void)) return null;
            Action call = (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
            return () => Guard(call);
        }

        internal static void Guard(Action call)
        {
            try { call(); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            errors.Add(e.ToString());
            Log("error: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            object result = null;
            try { result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e) { Report(e); }
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
        }

        // ---- the script lifecycle
        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            // An Awake that returns IEnumerator is started as a coroutine by Call here, which
            // Unity does not do for Awake.
            Call(mb, "Awake");
        }

        internal static void WakeIfActive(GameObject go)
        {
            if (go.inScene && !building && go.activeInHierarchy) WakeTree(go);
        }

        static void WakeTree(GameObject go)
        {
            if (!go.active || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Awake(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        internal static void InitSerializedFields(Component c)
        {
            // As the engine's serializer does, serialized lists, arrays and [Serializable] classes
            // start empty rather than null.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray) f.SetValue(c, System.Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (Step(c)) routines.Add(c);
            return c;
        }

        static bool Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); return false; }
            if (!more) return false;
            c.frame = frameCount + 1;
            // Only WaitForSeconds delays the resume by time. Any other yielded value, including
            // null, a nested IEnumerator or a Coroutine, resumes on the next frame. In Unity, a
            // yielded IEnumerator or Coroutine makes the caller wait until that one finishes, and
            // WaitForEndOfFrame and WaitForFixedUpdate resume at their own points in the frame.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            return true;
        }

        // ---- scenes
        internal static GameObject Find(string path)
        {
            string[] names = path.Trim('/').Split('/');
            foreach (GameObject go in objects)
            {
                if (go.destroyed || go.name != names[names.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = names.Length - 2;
                for (; i >= 0 && t.parent != null && t.parent.name == names[i]; i--) t = t.parent;
                if (i < 0) return go;
            }
            return null;
        }

        internal static GameObject CopyTree(GameObject original, Transform parent)
        {
            // Only the name, tag, layer, active flag and local transform are copied, not
            // components. Every child copy also gets the (Clone) suffix. Unity's Instantiate also
            // copies components and adds the suffix only to the root.
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Transform child in original.transform.children) CopyTree(child.gameObject, copy.transform);
            return copy;
        }

        static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) DestroyTree(child.gameObject);
        }

        static void Prune()
        {
            foreach (GameObject go in objects)
                if (go.destroyed && go.transform.parent != null && !go.transform.parent.gameObject.destroyed)
                    go.transform.parent.children.Remove(go.transform);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            animations.RemoveAll(o => o.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
        }

        internal static void Load(string name)
        {
            foreach (GameObject go in objects)
                if (go.transform.parent == null && !go.keepOnLoad) DestroyTree(go);
            Prune();
            sceneName = name;
            Log("scene: " + name);
            if (!builders.TryGetValue(name, out Action build))
            {
                Log("error: scene '" + name + "' has no builder");
                return;
            }
            int first = objects.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first).ToArray())
                if (go.transform.parent == null) WakeIfActive(go);
        }

        // ---- one frame
        internal static void Frame(float dt)
        {
            inFrame = true;
            frameCount++;
            // dt is used as given, with no cap. Unity limits Time.deltaTime to
            // Time.maximumDeltaTime.
            Time.deltaTime = dt;
            Time.time += dt;

            Action[] due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in due) Guard(a);

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.started && Runs(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }

            Physics.CheckTriggers();

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.update != null && mb.started && Runs(mb)) mb.update();

            foreach (Coroutine c in routines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { routines.Remove(c); continue; }
                if (frameCount >= c.frame && Time.time >= c.resumeAt - 1e-4f && !Step(c)) routines.Remove(c);
            }

            foreach (Animation anim in animations.ToArray())
                if (Runs(anim)) anim.Tick(dt);

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.lateUpdate != null && mb.started && Runs(mb)) mb.lateUpdate();

            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it several times per frame, once for
            // each GUI event such as layout and repaint.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.onGUI != null && mb.started && Runs(mb)) mb.onGUI();

            EndFrame();
            Input.EndFrame();
            inFrame = false;
        }

        static bool Runs(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void EndFrame()
        {
            if (destroyQueue.Count > 0)
            {
                foreach (Object o in destroyQueue.ToArray())
                {
                    if (o is GameObject go) DestroyTree(go);
                    else if (o is Component c && !(c is Transform)) { c.destroyed = true; c.gameObject.components.Remove(c); }
                    else o.destroyed = true;
                }
                destroyQueue.Clear();
                Prune();
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        internal static void Triggers(List<Collider> active)
        {
            HashSet<long> now = new HashSet<long>();
            List<(string, Collider, Collider)> events = new List<(string, Collider, Collider)>();
            foreach (Collider a in active)
            {
                if (!a.gameObject.hasTriggerScript) continue;
                Bounds ab = a.bounds;
                foreach (Collider b in active)
                {
                    // Overlap is tested on the axis-aligned bounds only, so a sphere and a box
                    // whose corners meet count as touching. Unity tests the actual collider
                    // shapes.
                    if (b.gameObject == a.gameObject || !ab.Intersects(b.bounds)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    if (now.Add(key)) events.Add((touching.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter", a, b));
                }
            }
            Dictionary<int, Collider> byId = new Dictionary<int, Collider>();
            foreach (Collider c in colliders) byId[c.id] = c;
            foreach (long key in touching)
                if (!now.Contains(key) && byId.TryGetValue((int)(key >> 32), out Collider a) && byId.TryGetValue((int)(uint)key, out Collider b))
                    events.Add(("OnTriggerExit", a, b));
            touching = now;
            foreach ((string message, Collider a, Collider b) in events)
            {
                SendTrigger(a.gameObject, message, b);
                SendTrigger(b.gameObject, message, a);
            }
        }

        static void SendTrigger(GameObject go, string message, Collider other)
        {
            if (!go.hasTriggerScript || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, message, other);
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects) DestroyTree(go);
            Prune();
            destroyQueue.Clear();
            routines.Clear();
            nextFrame.Clear();
            touching.Clear();
            errors.Clear();
            pendingScene = null;
            sceneName = "";
            frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 1f / 60f;
            Random.InitState(0);
            Input.Clear();
            PlayerPrefs.Forget();
            UnityEngine.Advertisements.Advertisement.Reset();
        }
    }
}

namespace StandIn
{
    /// The host's side of the engine stand-in: what the start program and the tests call.
    public static class Engine
    {
        public static TextWriter Output { get { return World.output; } set { World.output = value; } }
        public static string SceneName { get { return World.sceneName; } }
        public static IList<string> Errors { get { return World.errors; } }
        public static IList<string> GuiContents { get { return GUI.drawn; } }

        public static IEnumerable<GameObject> Objects
        {
            get { foreach (GameObject go in World.objects.ToArray()) if (!go.destroyed) yield return go; }
        }

        public static void RegisterScene(string name, Action build) { World.builders[name] = build; }

        /// Loads a scene at once between frames; during a frame, at its end (as SceneManager does).
        public static void LoadScene(string name)
        {
            if (World.inFrame) World.pendingScene = name;
            else World.Load(name);
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        /// The fingers now on the screen, in screen points; none lifts them. Mouse button 0 and the
        /// mouse position follow the first finger.
        public static void SetTouches(params Vector2[] points) { Input.Set(points); }

        public static void SetKey(string key, bool down) { Input.SetKey(key, down); }

        public static void Frame(float deltaTime) { World.Frame(deltaTime); }

        public static void Step(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds * 60);
            for (int i = 0; i < frames; i++) World.Frame(1f / 60);
        }

        /// The editor's gizmo pass: OnDrawGizmos on every active component, outside play mode.
        public static void DrawGizmos()
        {
            Application.isPlaying = false;
            try
            {
                foreach (MonoBehaviour mb in World.behaviours.ToArray())
                    if (!mb.destroyed && mb.gameObject.activeInHierarchy) World.Call(mb, "OnDrawGizmos");
            }
            finally { Application.isPlaying = true; }
        }

        /// Destroys every object, kept ones too, and puts time, input and the services back.
        public static void Reset() { World.Reset(); }
    }
}
