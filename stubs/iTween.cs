// Stand-in for iTween: a small working replacement written from the game's calls, not the library.
// Each tween is an iTween component on the target that runs in its Update and destroys itself when done.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only three ease types exist here, where iTween has many more.
    /// </summary>
    public enum EaseType { linear, easeOutQuad, easeInOutQuad }

    private enum Kind { Value, Move, Rotate, Scale }

    private static readonly List<iTween> live = new List<iTween>();

    private Kind kind;
    private string tweenName;
    private float time;
    private float elapsed;
    private EaseType ease;
    private bool stopped;
    private string onUpdate;
    private string onComplete;
    private GameObject onCompleteTarget;
    private Color fromColor, toColor;
    private Vector3 fromVector, toVector;
    private bool useEndRotation;
    private Quaternion endRotation;

    // Path helpers

    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        if (path == null || path.Length == 0) return Vector3.zero;
        if (path.Length == 1) return path[0];
        return Interp(Pad(path), percent);
    }

    public static void DrawPath(Vector3[] path, Color color)
    {
        if (path == null || path.Length < 2) return;
        Vector3[] pts = Pad(path);
        int steps = (path.Length - 1) * 4;
        Gizmos.color = color;
        Vector3 prev = Interp(pts, 0f);
        for (int i = 1; i <= steps; i++)
        {
            Vector3 next = Interp(pts, (float)i / steps);
            Gizmos.DrawLine(prev, next);
            prev = next;
        }
    }

    private static Vector3[] Pad(Vector3[] path)
    {
        int n = path.Length;
        Vector3[] pts = new Vector3[n + 2];
        Array.Copy(path, 0, pts, 1, n);
        pts[0] = Mirror(path[0], path[1]);
        pts[n + 1] = Mirror(path[n - 1], path[n - 2]);
        return pts;
    }

    private static Vector3 Mirror(Vector3 end, Vector3 neighbour)
    {
        return end * 2f - neighbour;
    }

    private static Vector3 Interp(Vector3[] pts, float t)
    {
        int sections = pts.Length - 3;
        if (t == 0f) return pts[1];
        if (t == 1f) return pts[pts.Length - 2];
        float scaled = t * sections;
        int i = (int)Math.Floor(scaled);
        if (i < 0 || float.IsNaN(scaled)) i = 0;
        if (i > sections - 1) i = sections - 1;
        float u = scaled - i;
        Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
        return new Vector3(CatmullRom(a.x, b.x, c.x, d.x, u), CatmullRom(a.y, b.y, c.y, d.y, u), CatmullRom(a.z, b.z, c.z, d.z, u));
    }

    private static float CatmullRom(float a, float b, float c, float d, float u)
    {
        return 0.5f * ((((-a + 3f * b - 3f * c + d) * u + (2f * a - 5f * b + 4f * c - d)) * u + (c - a)) * u + 2f * b);
    }

    // Tween starters

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Hashtable h = Copy(args);
        iTween t = Create(target, Kind.Value, h);
        if (t == null) return;
        if (h["from"] is Color) t.fromColor = (Color)h["from"];
        if (h["to"] is Color) t.toColor = (Color)h["to"];
        // Only Color values are tweened here, and onupdate always goes to the target itself;
        // iTween also tweens floats and vectors and honours onupdatetarget.
        t.onUpdate = h["onupdate"] as string;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Hashtable h = Copy(args);
        iTween t = Create(target, Kind.Move, h);
        if (t == null) return;
        t.fromVector = target.transform.position;
        t.toVector = VectorOf(h["position"], x => x.position, t.fromVector);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Hashtable h = Copy(args);
        iTween t = Create(target, Kind.Rotate, h);
        if (t == null) return;
        t.fromVector = target.transform.eulerAngles;
        object r = h["rotation"];
        t.toVector = VectorOf(r, x => x.eulerAngles, t.fromVector);
        if (r is Transform)
        {
            t.endRotation = ((Transform)r).rotation;
            t.useEndRotation = true;
        }
        // Turn each axis the short way round.
        t.toVector = new Vector3(t.fromVector.x + Turn(t.fromVector.x, t.toVector.x),
            t.fromVector.y + Turn(t.fromVector.y, t.toVector.y),
            t.fromVector.z + Turn(t.fromVector.z, t.toVector.z));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Hashtable h = Copy(args);
        iTween t = Create(target, Kind.Scale, h);
        if (t == null) return;
        t.fromVector = target.transform.localScale;
        t.toVector = VectorOf(h["scale"], x => x.localScale, t.fromVector);
    }

    private static Vector3 VectorOf(object value, Func<Transform, Vector3> read, Vector3 otherwise)
    {
        if (value is Transform) return read((Transform)value);
        return value is Vector3 ? (Vector3)value : otherwise;
    }

    public static void StopByName(string name)
    {
        foreach (iTween t in live.ToArray())
        {
            if (t == null || t.stopped) { live.Remove(t); continue; }
            if (t.tweenName != name) continue;
            t.stopped = true;
            live.Remove(t);
            Destroy(t);
        }
    }

    private static Hashtable Copy(Hashtable args)
    {
        Hashtable h = new Hashtable();
        if (args == null) return h;
        foreach (DictionaryEntry e in args)
        {
            string key = e.Key as string;
            if (key != null) h[key.ToLowerInvariant()] = e.Value;
        }
        return h;
    }

    private static iTween Create(GameObject target, Kind kind, Hashtable h)
    {
        if (target == null) return null;
        // iTween checks for a running tween of the same type on the target and ends one of them;
        // this stub does not, and it ignores keys such as delay, looptype and oncompleteparams.
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.tweenName = h["name"] as string;
        t.time = h["time"] != null ? Convert.ToSingle(h["time"]) : 1f;
        // A missing ease gives linear here, while iTween defaults to easeOutExpo; an ease given as
        // a string is ignored here, though iTween accepts it.
        t.ease = EaseType.linear;
        if (h["easetype"] is EaseType) t.ease = (EaseType)h["easetype"];
        t.onComplete = h["oncomplete"] as string;
        t.onCompleteTarget = h["oncompletetarget"] as GameObject;
        if (t.onCompleteTarget == null) t.onCompleteTarget = target;
        live.RemoveAll(x => x == null);
        live.Add(t);
        return t;
    }

    private static float Turn(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    // Running

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        bool done = elapsed >= time;
        float e = done ? 1f : Ease(ease, elapsed / time);
        Apply(e, done);
        if (!done) return;
        stopped = true;
        live.Remove(this);
        if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
            onCompleteTarget.SendMessage(onComplete);
        Destroy(this);
    }

    private void Apply(float e, bool end)
    {
        switch (kind)
        {
            case Kind.Value:
                Color c = end ? toColor : Color.Lerp(fromColor, toColor, e);
                if (!string.IsNullOrEmpty(onUpdate)) gameObject.SendMessage(onUpdate, c);
                break;
            case Kind.Move:
                transform.position = end ? toVector : Mix(e);
                break;
            case Kind.Rotate:
                if (end && useEndRotation) transform.rotation = endRotation;
                else transform.eulerAngles = end ? toVector : Mix(e);
                break;
            case Kind.Scale:
                transform.localScale = end ? toVector : Mix(e);
                break;
        }
    }

    private Vector3 Mix(float e)
    {
        return Vector3.LerpUnclamped(fromVector, toVector, e);
    }

    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            default: return t;
        }
    }
}
