// Engine stand-in: scene objects, components, transforms and the script lifecycle, as the engine
// runs them, with no rendering. The world is static, as the engine's is; StandIn.Engine drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { if (obj) World.destroyQueue.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        // Prefabs here are blank placeholders (Resources.Load), so a copy takes the object tree:
        // names, tags, layers and poses.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // The cast means only a GameObject can be copied. A component passed in throws
            // InvalidCastException, while Unity clones that component's GameObject and returns the
            // matching component.
            GameObject copy = World.CopyTree((GameObject)original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, inScene, keepOnLoad, hasTriggerScript;
        readonly Transform ownTransform;

        /// <summary>
        /// Any string is accepted as a tag, whereas Unity throws when a tag is set that isn't
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            ownTransform = new Transform();
            Attach(ownTransform);
            if (inScene) World.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parentTransform)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            // Deactivating only clears the flag; unlike in Unity, scripts get no OnDisable call
            // here.
            active = value;
            if (value) World.WakeIfActive(this);
        }

        void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                World.Bind(mb);
                hasTriggerScript |= World.HasTriggerMethod(c.GetType());
            }
            if (inScene) World.Register(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // Only the first type of each RequireComponent (m_Type0) is added. Unity also adds the
            // second and third types that the attribute can name.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            World.InitSerializedFields(c);
            Attach(c);
            if (c is MonoBehaviour mb && inScene && !World.building && activeInHierarchy) World.Awake(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) found.Add((T)(object)c);
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, type, includeInactive, found);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) World.Call(mb, methodName, value);
        }

        public static GameObject Find(string path) { return World.Find(path); }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        /// <summary>
        /// Setting enabled only flips the flag. Unity also sends OnEnable or OnDisable to a
        /// MonoBehaviour when the value changes.
        /// </summary>
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal Action update, lateUpdate, onGUI;

        public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float resumeAt;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        // World pose, cached until this transform or a parent changes; version counts the changes.
        bool dirty = true;
        internal int version;
        Vector3 worldPos, worldScl;
        Quaternion worldRot;

        void Invalidate()
        {
            if (dirty) return;
            dirty = true;
            version++;
            foreach (Transform child in children) child.Invalidate();
        }

        void Refresh()
        {
            if (!dirty) return;
            if (parentTransform == null)
            {
                worldPos = localPos; worldRot = localRot; worldScl = localScl;
            }
            else
            {
                Transform p = parentTransform;
                p.Refresh();
                worldPos = p.worldPos + p.worldRot * Vector3.Scale(p.worldScl, localPos);
                worldRot = p.worldRot * localRot;
                worldScl = Vector3.Scale(p.worldScl, localScl);
            }
            dirty = false;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; Invalidate(); } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; Invalidate(); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; Invalidate(); } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { Refresh(); return worldPos; }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { Refresh(); return worldRot; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { Refresh(); return worldScl; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            Invalidate();
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = newParent == null ? scale : Divide(scale, newParent.lossyScale);
            }
            World.WakeIfActive(gameObject);
        }

        public int childCount { get { return children.Count; } }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 TransformPoint(Vector3 point) { Refresh(); return worldPos + worldRot * Vector3.Scale(worldScl, point); }
        public Vector3 InverseTransformPoint(Vector3 point) { Refresh(); return Divide(Quaternion.Inverse(worldRot) * (point - worldPos), worldScl); }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            Vector3 dir = target - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
