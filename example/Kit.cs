/*
 * Builds in code what a scene file would hold. Every helper makes or fills one GameObject and
 * returns it or its new component, so the scene builders can chain calls. Art is blank: each
 * renderer gets a material made from a name, and sprite renderers carry only a colour.
 */
using TMPro;
using UnityEngine;

/// What a scene file holds, made in code: objects, boxes, clips and texts, with blank art.
public static class Kit
{
    public static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local values, so localPosition below is relative to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        // The active state is set last, after the object is placed.
        go.SetActive(active);
        return go;
    }

    public static GameObject Make(string name, GameObject parent, bool active = true)
    {
        // This overload needs a non-null parent, since it reads parent.transform.
        return Make(name, parent.transform, Vector3.zero, active);
    }

    public static BoxCollider Box(GameObject go, int layer, string tag, Vector3 center, Vector3 size)
    {
        go.layer = layer;
        go.tag = tag;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    public static Animation Clips(GameObject go, params (string name, float length, bool loop)[] clips)
    {
        Animation animation = go.AddComponent<Animation>();
        foreach ((string name, float length, bool loop) in clips)
            animation.AddClip(Clip(name, length, loop), name);
        return animation;
    }

    public static AnimationClip Clip(string name, float length, bool loop = false)
    {
        // Only a looped clip repeats. Every other clip plays once.
        return new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
    }

    public static GameObject Text(string name, GameObject parent, string text, bool active = true)
    {
        GameObject go = Make(name, parent, active);
        go.AddComponent<TextMeshPro>().text = text;
        return go;
    }

    public static TextMeshPro TextMesh(string name, GameObject parent, string text = "")
    {
        return Text(name, parent, text).GetComponent<TextMeshPro>();
    }

    public static UISprite Sprite(string name, GameObject parent, bool active = true)
    {
        return Make(name, parent, active).AddComponent<UISprite>();
    }

    public static SpriteRenderer SpriteArt(string name, GameObject parent, Color color, bool active = true)
    {
        // A null parent leaves the sprite at the scene root.
        SpriteRenderer sprite = Make(name, parent ? parent.transform : null, Vector3.zero, active).AddComponent<SpriteRenderer>();
        sprite.color = color;
        return sprite;
    }

    public static MeshRenderer Mesh(GameObject go, string material = "Default")
    {
        MeshRenderer mesh = go.AddComponent<MeshRenderer>();
        // Each call makes a new Material rather than sharing one.
        mesh.sharedMaterial = new Material(material);
        return mesh;
    }
}
