// Stand-in for Unity's 2D physics: bodies, axis-aligned colliders, contacts, triggers and CircleCastAll.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1;
        public bool isKinematic;
        [NonSerialized] internal Vector2? move;
        [NonSerialized] internal Vector2 prev;
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public void MovePosition(Vector2 position) => move = position;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        internal virtual Vector2 Half => Vector2.zero;
        internal Rigidbody2D Body
        {
            get { for (var t = go.tr; t != null; t = t.p) { var b = t.go.comps.OfType<Rigidbody2D>().FirstOrDefault(); if (b != null) return b; } return null; }
        }
        /// <summary>
        /// The extents come from Half and the lossy scale without rotation, so a rotated collider
        /// keeps an unrotated box, whereas Unity's bounds enclose the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = go.tr.lossyScale, c = go.tr.Point(offset);
                c.z = go.tr.position.z;
                return new Bounds(c, new Vector3(Half.x * Math.Abs(s.x), Half.y * Math.Abs(s.y)) * 2);
            }
        }
        /// <summary>
        /// This tests the bounds box, so points in a circle's corners count as inside, whereas
        /// Unity tests the collider's actual shape.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled) return false;
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Half => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// This turns a circle into a square whose side is twice the scaled radius, whereas Unity
        /// collides it as a round shape.
        /// </summary>
        internal override Vector2 Half
        {
            get { var s = go.tr.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); return new Vector2(Div(r, s.x), Div(r, s.y)); }
        }
        static float Div(float a, float b) => b == 0 ? 0 : Math.Abs(a / b);
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D otherRigidbody;
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        internal float distance;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Skin = 0.01f;
        static Dictionary<(Collider2D, Collider2D), (Collision2D, Collision2D)> touching = new Dictionary<(Collider2D, Collider2D), (Collision2D, Collision2D)>();
        static List<(Collider2D, Collider2D)> inside = new List<(Collider2D, Collider2D)>();

        internal static void Clear() { touching.Clear(); inside.Clear(); }

        static List<Collider2D> Colliders() => Engine.objects.Where(g => !g.dead && g.activeInHierarchy)
            .SelectMany(g => g.comps).OfType<Collider2D>().Where(c => c.enabled).ToList();

        static (Vector2 min, Vector2 max) Box(Collider2D c) { var b = c.bounds; return (b.min, b.max); }

        static float Overlap(float amin, float amax, float bmin, float bmax) => Math.Min(amax, bmax) - Math.Max(amin, bmin);

        internal static void Step(float dt)
        {
            var bodies = Engine.objects.Where(g => !g.dead && g.activeInHierarchy).SelectMany(g => g.comps).OfType<Rigidbody2D>().ToList();
            foreach (var b in bodies)
            {
                b.prev = b.position;
                if (!b.isKinematic) b.velocity += gravity * b.gravityScale * dt;
                b.position = b.move ?? b.position + b.velocity * dt;
                b.move = null;
                if (b.angularVelocity != 0) b.transform.Rotate(new Vector3(0, 0, b.angularVelocity * dt));
            }
            var cols = Colliders();
            var bd = cols.Select(c => c.Body).ToList();
            var now = new Dictionary<(Collider2D, Collider2D), (Collision2D, Collision2D)>();
            // Only non-trigger colliders on dynamic bodies are pushed out, and only out of
            // non-trigger colliders that have no body. Unity also resolves dynamic bodies against
            // each other and against kinematic ones.
            for (int i = 0; i < cols.Count; i++)
                if (!cols[i].isTrigger && bd[i] != null && !bd[i].isKinematic)
                    for (int j = 0; j < cols.Count; j++)
                        if (!cols[j].isTrigger && bd[j] == null) Solve(bd[i], cols[i], cols[j], now);
            var bx = cols.Select(Box).ToList();
            var ins = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (!(cols[i].isTrigger || cols[j].isTrigger) || bd[i] == null && bd[j] == null || bd[i] == bd[j]) continue;
                    var (amin, amax) = bx[i];
                    var (cmin, cmax) = bx[j];
                    if (Overlap(amin.x, amax.x, cmin.x, cmax.x) > 0 && Overlap(amin.y, amax.y, cmin.y, cmax.y) > 0) ins.Add((cols[i], cols[j]));
                }
            foreach (var kv in now)
            {
                string m = touching.ContainsKey(kv.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                Tell(kv.Key.Item1, m, kv.Value.Item1);
                Tell(kv.Key.Item2, m, kv.Value.Item2);
            }
            foreach (var kv in touching.Where(kv => !now.ContainsKey(kv.Key)).ToList())
            {
                if (kv.Key.Item2) Tell(kv.Key.Item1, "OnCollisionExit2D", kv.Value.Item1);
                if (kv.Key.Item1) Tell(kv.Key.Item2, "OnCollisionExit2D", kv.Value.Item2);
            }
            foreach (var p in ins)
            {
                string m = inside.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Tell(p.Item1, m, p.Item2);
                Tell(p.Item2, m, p.Item1);
            }
            foreach (var p in inside.Where(p => !ins.Contains(p)).ToList())
            {
                if (p.Item2) Tell(p.Item1, "OnTriggerExit2D", p.Item2);
                if (p.Item1) Tell(p.Item2, "OnTriggerExit2D", p.Item1);
            }
            touching = now;
            inside = ins;
        }

        static void Solve(Rigidbody2D b, Collider2D c, Collider2D s, Dictionary<(Collider2D, Collider2D), (Collision2D, Collision2D)> now)
        {
            var (amin, amax) = Box(c);
            var (smin, smax) = Box(s);
            float ox = Overlap(amin.x, amax.x, smin.x, smax.x), oy = Overlap(amin.y, amax.y, smin.y, smax.y);
            if (ox <= -Skin || oy <= -Skin || ox <= 0 && oy <= 0) return;
            Vector2 d = b.prev - b.position;
            float px = Overlap(amin.x + d.x, amax.x + d.x, smin.x, smax.x), py = Overlap(amin.y + d.y, amax.y + d.y, smin.y, smax.y);
            bool vert = py <= 0 && px > 0 || !(px <= 0 && py > 0) && oy < ox;
            Vector2 ac = (amin + amax) / 2 + d, sc = (smin + smax) / 2;
            Vector2 n = vert ? new Vector2(0, ac.y >= sc.y ? 1 : -1) : new Vector2(ac.x >= sc.x ? 1 : -1, 0);
            float pen = vert ? oy : ox;
            Vector2 v = b.velocity;
            if (pen > 0) b.position += n * pen;
            float into = Vector2.Dot(v, n);
            if (into < 0) b.velocity = Vector2.MoveTowards(v - n * into, Vector2.zero, -0.4f * into);  // default friction 0.4
            Vector2 point = vert
                ? new Vector2((Math.Max(amin.x, smin.x) + Math.Min(amax.x, smax.x)) / 2, n.y > 0 ? smax.y : smin.y)
                : new Vector2(n.x > 0 ? smax.x : smin.x, (Math.Max(amin.y, smin.y) + Math.Min(amax.y, smax.y)) / 2);
            now[(c, s)] = (
                new Collision2D { collider = s, otherRigidbody = b, relativeVelocity = -v, contacts = new[] { new ContactPoint2D { point = point, normal = n } } },
                new Collision2D { collider = c, relativeVelocity = v, contacts = new[] { new ContactPoint2D { point = point, normal = -n } } });
        }

        static void Tell(Collider2D c, string m, object arg)
        {
            if (!c) return;
            var gs = new List<GameObject> { c.go };
            var body = c.Body;
            if (body != null && body.go != c.go) gs.Add(body.go);
            // Only MonoBehaviours whose on flag is set get the message, whereas Unity also sends
            // collision and trigger messages to disabled MonoBehaviours.
            foreach (var g in gs)
                if (!g.dead && g.activeInHierarchy)
                    foreach (var b in g.comps.OfType<MonoBehaviour>().ToList())
                        if (b.on) Engine.Send(b, m, arg);
        }

        /// <summary>
        /// Sweeps against each collider's box grown by the radius, so it misses the rounded corners
        /// that Unity's exact circle sweep has. Each hit here carries only the collider and a
        /// point.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (var c in Colliders())
            {
                var (min, max) = Box(c);
                float t0 = 0, t1 = distance;
                for (int k = 0; k < 2 && t0 <= t1; k++)
                {
                    float o = k == 0 ? origin.x : origin.y, v = k == 0 ? dir.x : dir.y, lo = (k == 0 ? min.x : min.y) - radius, hi = (k == 0 ? max.x : max.y) + radius;
                    if (Math.Abs(v) < 1e-9f) { if (o < lo || o > hi) t0 = float.MaxValue; continue; }
                    float a = (lo - o) / v, e = (hi - o) / v;
                    t0 = Math.Max(t0, Math.Min(a, e));
                    t1 = Math.Min(t1, Math.Max(a, e));
                }
                if (t0 > t1) continue;
                Vector2 p = origin + dir * t0;
                hits.Add(new RaycastHit2D { collider = c, distance = t0, point = new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y)) });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
