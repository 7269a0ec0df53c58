/*
 * Registers a builder for each prefab path; each builder makes a fresh object from the Build
 * helpers when it is called. Fighters come from Character, which gives every character the same
 * body, collider and animated sprite, then adds its move set and any extra parts. Attacks come
 * from Attack, sometimes passed through Radial and Thrown. Effects come from Once or Particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Content
{
    static void Prefab(string path, Func<GameObject> build) { Resources.Register(path, build); }

    static void Prefabs()
    {
        Prefab("Characters/Spawn/lettuce", () => Character<Lettuce>("lettuce", null, "slash"));
        // Names starting with "!" are animations that play once: crab's upslash and groundslash
        // play once, while its dig and bubble loop.
        Prefab("Characters/Spawn/crab", () => Character<Crab>("crab", null, "!upslash", "!groundslash", "dig", "bubble"));
        Prefab("Characters/Spawn/f22", () => Character<F22>("f22", null));
        Prefab("Characters/Spawn/bee", () => Character<Bee>("bee", null, "sting"));
        Prefab("Characters/Spawn/sun", () => Character<Sun>("sun", null, "charge"));
        Prefab("Characters/Spawn/poopy", () => Character<Poopy>("poopy", null, "bite"));
        // Buffer's extra step gives the move set a face sprite and a rune row one unit up, with
        // three rune sprites.
        Prefab("Characters/Spawn/buffer", () => Character<Buffer>("buffer", (g, b) =>
        {
            b.face = Spr(Go("Face", g), "Characters/buffer/face");
            Add<Buffer_Buffer>(Go("Runes", g, 0, 1), r =>
            {
                r.parent = b; r.rune_sprites = Sprites("Characters/buffer/rune", 3); r.height_per_row = 0.3f;
                r.guides_row = new[] { new Vector3(-0.3f, 0, 0), new Vector3(0.3f, 0, 0) };
            });
        }, "kick", "shoot", "lunge"));
        Prefab("Characters/Spawn/omen", () => Character<Omen>("omen", (g, o) =>
        {
            var model = Go("Model", g);
            // The model's mesh holds four points: three in the plane and one 0.5 forward in z.
            var mesh = new Mesh();
            mesh.vertices = new[] { new Vector3(0, 0.5f, 0), new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0, 0, 0.5f) };
            Add<MeshFilter>(model, m => m.mesh = mesh);
            Add<MeshRenderer>(model);
            var lr = Add<LineRenderer>(model);
            Add<Oscillate>(model);
            Add<OmenModel>(model, m => m.lr = lr);
            var sight = Go("SightLine", model);
            sight.transform.localPosition = new Vector3(0, 0, 1);
            o.model = model; o.sightLine = sight;
        }, "shoot"));

        Prefab("Shover", () => { var g = Go("Shover"); Box(g, 1.2f, 1.5f, true); Add<Shover>(g); return g; });
        Prefab("Fighter Status", () =>
        {
            var g = Go("Fighter Status");
            var wings = Spr(Go("Wings", g, 0, 0.5f), "UI/wings");
            var grab = Spr(Go("GrabHand", g), "UI/grabhand");
            var shield = Go("Shield", g);
            Spr(shield, "UI/shield");
            Add<StatusDrawer>(g, s => { s.wings = wings; s.grabhand = grab; s.shield = shield; });
            return g;
        });
        Prefab("FighterTag", () =>
        {
            var g = Go("FighterTag");
            var tm = Add<TextMesh>(g);
            var box = Spr(Go("Box", g), "UI/tagbox");
            Add<FighterTag>(g, f => { f.tm = tm; f.box = box; });
            return g;
        });

        // attacks: size, stay time, damage, power, body, destroyOnHit, destroyObject
        Prefab("Attacks/Slash", () => Attack("Slash", 1.6f, 0.4f, 8, 3).gameObject);  // Lettuce reads its Hit until the move ends
        Prefab("Attacks/BigSlash", () => Attack("BigSlash", 2.2f, 0.4f, 14, 12).gameObject);
        Prefab("Attacks/SlashSpin", () => Attack("SlashSpin", 1.4f, 0.15f, 3, 4).gameObject);
        Prefab("Attacks/CrabSlash", () => Attack("CrabSlash", 1.6f, 0.15f, 8, 3).gameObject);
        Prefab("Attacks/Stinger", () => Attack("Stinger", 1.2f, 0.2f, 6, 8).gameObject);
        Prefab("Attacks/SunBlast", () => Radial(Attack("SunBlast", 2.5f, 0.2f, 8, 6)).gameObject);
        // With destroyObject false, the Hit only disables itself when its 1 s stay time ends, and
        // the object stays.
        Prefab("Attacks/Sunshine", () => Radial(Attack("Sunshine", 1, 1, 5, 4, false, false, false)).gameObject);  // Sun destroys it
        // A bodied attack with destroyOnHit, such as Fireball, ends on its first accepted hit or
        // when its stay time runs out, whichever comes first.
        Prefab("Attacks/Fireball", () => Attack("Fireball", 0.8f, 4, 6, 5, true, true).gameObject);
        Prefab("Attacks/OmenPulse", () => Attack("OmenPulse", 3, 0.2f, 6, 10).gameObject);
        Prefab("Attacks/BufferBullet", () => Attack("BufferBullet", 0.5f, 4, 5, 4, true, true).gameObject);
        Prefab("Attacks/BufferPunch", () => Attack("BufferPunch", 1.2f, 0.1f, 8, 7, true, true).gameObject);
        Prefab("Attacks/OmenShot", () =>
        {
            var h = Attack("OmenShot", 0.6f, 4, 5, 4, true, true);
            Add<ParticleSystem>(h.gameObject);
            Add<OmenShot>(h.gameObject);
            return h.gameObject;
        });
        Prefab("Attacks/OmenLaser", () =>
        {
            var g = Go("OmenLaser");
            var ps = Add<ParticleSystem>(g);
            Add<OmenLaser>(g, l => l.effect = ps);
            return g;
        });
        // Thrown reads the Rigidbody2D that Attack adds only when body is true, so both Squeaker
        // and Bomb pass true.
        Prefab("Attacks/Squeaker", () => Thrown(Radial(Attack("Squeaker", 0.8f, 3, 4, 4, true)), 0.3f));
        Prefab("Hitboxes/Missile", () =>
        {
            var h = Radial(Attack("Missile", 0.6f, 2, 4, 6, true, true));
            Add<Missile>(h.gameObject);
            return h.gameObject;
        });
        Prefab("Hitboxes/Bomb", () =>
        {
            var h = Radial(Attack("Bomb", 0.8f, 5, 4, 3, true));
            // Bomb has two looping animations, from Attacks/Bomb/idle0-1 and flash0-1. Its
            // startAnim is set on the component after Add.
            Add<AnimSet>(h.gameObject, a => a.sets = new[] { Anim("Attacks/Bomb/", "idle"), Anim("Attacks/Bomb/", "flash") });
            h.GetComponent<AnimSet>().startAnim = "idle";
            Add<CherryBomb>(h.gameObject);
            return Thrown(h, 0.3f);
        });
        Prefab("Hitboxes/Bullet", () => Radial(Attack("Bullet", 0.4f, 1, 2, 2, true, true)).gameObject);
        // These explosions are large radial hits that last 0.2 s.
        Prefab("Hitboxes/CrashExplosion", () => Radial(Attack("CrashExplosion", 3, 0.2f, 10, 10)).gameObject);
        Prefab("Hitboxes/Goblin Bomb Explosion", () => Radial(Attack("Goblin Bomb Explosion", 3.5f, 0.2f, 12, 10)).gameObject);
        Prefab("Hitboxes/Omen Laser Explosion", () => Attack("Omen Laser Explosion", 1.5f, 0.15f, 8, 6).gameObject);

        foreach (var e in new[] { "Land", "Grab", "SmallHit", "MediumHit", "Dig", "DigBurst" })
        {
            string n = e;
            // Each of these effects is a plain Once: three frames of 0.06 s each, with
            // destroyOnEnd set.
            Prefab("Effects/" + n, () => Once(n));
        }
        // GreatImpact and BigDie add a BlastingFlash with a middle scale of 2 and an end scale of
        // 0.
        Prefab("Effects/GreatImpact", () => Flash(Once("GreatImpact")));
        Prefab("Effects/BigDie", () => Flash(Once("BigDie", 6)));
        Prefab("Effects/Die", () =>
        {
            var g = Once("Die", 5);
            var glitch = Go("Glitch", g);
            Spr(glitch, "Effects/glitch");
            Add<Fuckingoh>(glitch);
            return g;
        });
        // Lockon plays five frames at 0.1 s each and also gets DestroyOnDisable.
        Prefab("Effects/Lockon", () => { var g = Once("Lockon", 5, 0.1f); Add<DestroyOnDisable>(g); return g; });
        foreach (var e in new[] { "JetEngineGo", "JetEngineCharge" })
        {
            string n = e;
            Prefab("Effects/" + n, () =>
            {
                var g = Once(n);
                // Looping replaces the play-once setting that Once gave. DestroyOnDisable is added
                // as well.
                g.GetComponent<SimpleAnimation>().loop = true;
                Add<DestroyOnDisable>(g);
                return g;
            });
        }
        foreach (var e in new[] { "BufferSparkle", "BufferCharged", "BufferLaunch", "BufferGo", "OmenSpark", "OmenSparkle" })
        {
            string n = e;
            Prefab("Effects/" + n, () => Particles(n));
        }
        Prefab("Effects/CrabBubble", () =>
        {
            var h = Radial(Attack("CrabBubble", 0.6f, 7, 2, 2, false, false, false));  // the Hit stays while the bubble is pooled
            Add<CrabBubble>(h.gameObject, b => { b.bubbles = Sprites("Effects/bubble", 3); b.pops = Sprites("Effects/pop", 3); });
            return h.gameObject;
        });
    }

    // a hit whose script sets no direction pushes away from its centre, as Omen's pulse does
    static Hit Radial(Hit h)
    {
        h.radialPortion = 1;
        return h;
    }

    static GameObject Flash(GameObject g)
    {
        Add<BlastingFlash>(g, b => { b.midScale = new Vector3(2, 2, 1); b.endScale = Vector3.zero; });
        return g;
    }

    // a thrown object rests on the floor: a solid circle besides its trigger, and gravity
    static GameObject Thrown(Hit h, float radius)
    {
        Add<CircleCollider2D>(h.gameObject, c => c.radius = radius);
        // The Hit must come from Attack with body set, since only then does it have the
        // Rigidbody2D changed here.
        h.GetComponent<Rigidbody2D>().gravityScale = 1;
        return h.gameObject;
    }

    static AnimSet.Set Anim(string path, string name)
    {
        // For example, "!upslash" gives a set named upslash with frames upslash0 and upslash1 at
        // 0.1 s each, played once. A name without "!" loops.
        bool once = name.StartsWith("!");
        name = name.TrimStart('!');
        return new AnimSet.Set { name = name, frames = Sprites(path + name, 2), timePerFrame = 0.1f, loop = !once };
    }

    // a fighter: body, box, Fighter, PlayerInputs, the move set; a sprite child whose AnimSet holds
    // idle, walk, aerial and the character's own animations ("!" marks one that plays once)
    static GameObject Character<T>(string name, Action<GameObject, T> extra, params string[] anims) where T : MoveSet
    {
        // Root components are added in this order, with the move set last, so the body, box,
        // PlayerInputs and Fighter are already on the object when T is added.
        var g = Go(name);
        Add<Rigidbody2D>(g);
        // The body keeps its default gravity, and the box is a solid 1 by 1.5.
        Box(g, 1, 1.5f);
        Add<PlayerInputs>(g);
        Add<Fighter>(g);
        var sprite = Go("Sprite", g);
        Spr(sprite, "Characters/" + name + "/idle0");
        var sets = new List<AnimSet.Set>();
        foreach (var a in new[] { "idle", "walk", "aerial" }) sets.Add(Anim("Characters/" + name + "/", a));
        // The character's own animations follow the three shared ones, in the order given.
        foreach (var a in anims) sets.Add(Anim("Characters/" + name + "/", a));
        Add<AnimSet>(sprite, a => { a.sets = sets.ToArray(); a.startAnim = "idle"; });
        Add<FighterSprite>(sprite);
        var outline = Go("Outline", sprite);
        // The outline child starts with an empty renderer and a MatchParentSprite.
        Add<SpriteRenderer>(outline);
        Add<MatchParentSprite>(outline);
        var ms = Add<T>(g);
        // extra runs last, with the object and the new move set, to add parts and fill fields such
        // as Buffer's face.
        if (extra != null) extra(g, ms);
        return g;
    }
}
