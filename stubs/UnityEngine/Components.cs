// Engine stand-in: the built-in components the scripts use. Box colliders and rays are real
// (axis-aligned in the world); renderers, cameras, particles, animation and audio hold state and
// draw or sound nothing. Audio writes what it plays to the output.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        int cachedVersion = -1;
        Transform cachedFor;
        Bounds cached;

        protected virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.zero); } }
        protected void Changed() { cachedVersion = -1; }

        /// The world box that holds this collider's box at its current pose.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 unused = t.position;
                if (cachedVersion == t.version && ReferenceEquals(cachedFor, t)) return cached;
                Bounds local = LocalBox;
                Bounds world = new Bounds(t.TransformPoint(local.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? local.min.x : local.max.x,
                        (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z)));
                cached = world;
                cachedVersion = t.version;
                cachedFor = t;
                return world;
            }
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 boxCenter, boxSize = Vector3.one;
        public Vector3 center { get { return boxCenter; } set { boxCenter = value; Changed(); } }
        public Vector3 size { get { return boxSize; } set { boxSize = value; Changed(); } }
        protected override Bounds LocalBox { get { return new Bounds(boxCenter, boxSize); } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static List<Collider> Active()
        {
            List<Collider> active = new List<Collider>();
            foreach (Collider c in World.colliders)
                if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy) active.Add(c);
            return active;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Ray ray = new Ray(origin, direction);
            hitInfo = new RaycastHit { distance = Mathf.Infinity };
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // Each collider is tested through its world-aligned bounds rather than its own
                // shape. A rotated BoxCollider is therefore hit wherever its enclosing
                // axis-aligned box is, while Unity tests the oriented box itself.
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        internal static void CheckTriggers() { World.Triggers(Active()); }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are dropped: this Texture2D keeps no size or pixels, unlike Unity's.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(string name) { this.name = name; colors["_Color"] = Color.white; }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : default(Color); }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
    }

    public class Renderer : Component
    {
        Material shared, instance;

        public Material sharedMaterial { get { return shared; } set { shared = value; instance = null; } }

        /// This renderer's own material: a copy of the shared one, made on first use.
        public Material material
        {
            get
            {
                if (instance == null) instance = shared != null ? new Material(shared) : new Material("Default-Material");
                return instance;
            }
            set { shared = value; instance = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// The first active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.objects)
                    if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam && cam.enabled) return cam;
                    }
                return null;
            }
        }

        float Tan { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        Vector3 ViewDirection(Vector3 screen)
        {
            return new Vector3((2f * screen.x / Screen.width - 1f) * Tan * Aspect, (2f * screen.y / Screen.height - 1f) * Tan, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray starts at the camera's position, whereas Unity starts it on the near clip
            // plane. The projection is always perspective: orthographicSize and rect are never
            // read.
            return new Ray(transform.position, transform.rotation * ViewDirection(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
            return new Vector3((v.x / (z * Tan * Aspect) + 1f) * 0.5f * Screen.width, (v.y / (z * Tan) + 1f) * 0.5f * Screen.height, v.z);
        }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Color startColor;
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get { return system.color; } set { system.color = value; } }
            public int maxParticles { get { return system.max; } set { system.max = value; } }
        }

        Color color = Color.white;
        int max = 1000;
        Particle[] live = new Particle[0];

        public MainModule main { get { return new MainModule(this); } }

        /// The live particles; the scenes here spawn none unless they set some.
        public int GetParticles(Particle[] particles)
        {
            int n = Mathf.Min(particles.Length, live.Length);
            System.Array.Copy(live, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            live = new Particle[size];
            System.Array.Copy(particles, live, size);
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float time, speed = 1f, weight;
        public bool enabled;
        public float length { get { return clip.length; } }
    }

    /// Named clips with lengths; a playing state's time runs at Time.deltaTime × speed. A clip
    /// that doesn't loop stops at its end and goes back to 0, as in the engine.
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public void AddClip(AnimationClip clip, string newName)
        {
            states.Add(new AnimationState { clip = clip, name = newName });
        }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null) return false;
            foreach (AnimationState s in states)
                if (s != state) { s.enabled = false; s.time = 0f; }
            state.enabled = true;
            state.weight = 1f;
            return true;
        }

        public void Rewind(string name)
        {
            AnimationState state = this[name];
            if (state != null) state.time = 0f;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        /// Poses the object from the enabled states; there is nothing to pose here.
        public void Sample() { }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

        internal void Tick(float dt)
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.clip.wrapMode != WrapMode.Loop && s.time >= s.length)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }
    }

    public class AudioClip : Object { }

    /// A sound device with nothing to hear: each sound and each change of music is written out.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool muted, paused;
        public bool isPlaying { get; private set; }

        public bool mute
        {
            get { return muted; }
            set { if (muted != value) World.Log("audio: " + (value ? "mute " : "unmute ") + name); muted = value; }
        }

        string Heard { get { return muted ? " (muted)" : ""; } }

        public void Play()
        {
            // isPlaying stays true until Stop or Pause is called. In Unity it turns false by
            // itself once a clip that doesn't loop has played through.
            isPlaying = true;
            paused = false;
            World.Log("audio: play " + clip?.name + (loop ? " (loop)" : "") + Heard);
        }

        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            paused = true;
            World.Log("audio: pause " + clip?.name);
        }

        public void UnPause()
        {
            if (!paused) return;
            isPlaying = true;
            paused = false;
            World.Log("audio: resume " + clip.name + Heard);
        }

        public void Stop()
        {
            if (clip != null && (isPlaying || paused)) World.Log("audio: stop " + clip.name);
            isPlaying = paused = false;
        }

        public void PlayOneShot(AudioClip sound, float volumeScale)
        {
            // volumeScale is ignored; only the clip name is logged.
            World.Log("audio: sound " + sound?.name + Heard);
        }
    }
}
