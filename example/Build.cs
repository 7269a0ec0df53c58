/*
 * Builds scene objects in code. Go makes a named object, optionally parented, at a local position.
 * Add attaches a component and fills its fields through a callback. The other helpers combine
 * these two for colliders, sprites, UI, cameras, one-shot effects and attacks. Sprites load from
 * Resources by path, and numbered frames are named path0, path1 and so on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Small helpers that build objects in code, as a Unity scene or prefab would hold them.
public static class Build
{
    public static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        // The parent is set before the position, so x and y below are local to the parent rather
        // than world coordinates.
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    public static T Add<T>(GameObject g, Action<T> init = null) where T : Component
    {
        var c = g.AddComponent<T>();
        // The callback runs on the new component before it is returned, so callers can set its
        // fields inline.
        if (init != null) init(c);
        return c;
    }

    public static Sprite Sprite(string path) { return Resources.Load<Sprite>(path); }

    public static Sprite[] Sprites(string path, int n)
    {
        var s = new Sprite[n];
        // Frame i is path plus i, so Sprites("Effects/pop", 3) loads pop0, pop1 and pop2.
        for (int i = 0; i < n; i++) s[i] = Sprite(path + i);
        return s;
    }

    public static BoxCollider2D Box(GameObject g, float w, float h, bool trigger = false)
    {
        return Add<BoxCollider2D>(g, b => { b.size = new Vector2(w, h); b.isTrigger = trigger; });
    }

    public static SpriteRenderer Spr(GameObject g, string path)
    {
        return Add<SpriteRenderer>(g, s => s.sprite = Sprite(path));
    }

    public static Text Txt(string name, GameObject parent, float x, float y, string text = "")
    {
        return Add<Text>(Go(name, parent, x, y), t => t.text = text);
    }

    public static Image Img(string name, GameObject parent, float x, float y, string sprite = null)
    {
        // A null sprite name leaves the Image without a sprite instead of loading a path.
        return Add<Image>(Go(name, parent, x, y), i => i.sprite = sprite == null ? null : Sprite(sprite));
    }

    public static Camera Cam(GameObject parent, float x, float y, float z)
    {
        var g = Go("Main Camera", parent);
        // Go only sets x and y, so the position is set again here to carry z.
        g.transform.localPosition = new Vector3(x, y, z);
        return Add<Camera>(g, c => c.orthographicSize = 10);
    }

    public static Color Rgb(float r, float g, float b) { return new Color(r, g, b, 1); }

    public static void Colors(GameObject parent)
    {
        // Four opaque colours, in this order: red, blue, yellow, green.
        Add<CharacterColors>(Go("CharacterColors", parent), c => c.colors = new[] {
            Rgb(1, 0.2f, 0.2f), Rgb(0.2f, 0.4f, 1), Rgb(1, 0.85f, 0.1f), Rgb(0.2f, 0.9f, 0.3f) });
    }

    // a sprite effect that plays its frames once and goes
    public static GameObject Once(string name, int frames = 3, float time = 0.06f)
    {
        var g = Go(name);
        // The renderer starts on frame 0. With the defaults, three frames at 0.06 s last 0.18 s.
        Spr(g, "Effects/" + name + "0");
        Add<SimpleAnimation>(g, a => { a.frames = Sprites("Effects/" + name, frames); a.timePerFrame = time; a.loop = false; a.destroyOnEnd = true; });
        return g;
    }

    public static GameObject Particles(string name)
    {
        var g = Go(name);
        Add<ParticleSystem>(g);
        return g;
    }

    // an attack: Hit on a trigger box, with a body where the scripts set its velocity
    public static Hit Attack(string name, float size, float stay, float damage, float power,
        bool body = false, bool destroyOnHit = false, bool destroyObject = true)
    {
        var g = Go(name);
        Spr(g, "Attacks/" + name);
        // The box is a square trigger, size wide in world units. With body set, gravityScale 0
        // keeps the attack from falling.
        Box(g, size, size, true);
        if (body) Add<Rigidbody2D>(g, r => r.gravityScale = 0);
        return Add<Hit>(g, h =>
        {
            h.stayTime = stay; h.damage = damage; h.power = power;
            h.destroyOnHit = destroyOnHit; h.destroyObject = destroyObject;
        });
    }
}
