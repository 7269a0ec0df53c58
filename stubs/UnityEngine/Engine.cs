// Stand-in for Unity's player loop: the Engine driving class (not in Unity), messages, Destroy, Instantiate and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> Log;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(MonoBehaviour b, string m, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static List<(Object o, double at)> doomed = new List<(Object, double)>();
        internal static (string name, AsyncOperation op)? load;
        internal static bool templating, building;
        internal static int frame;
        const double Eps = 1e-6;

        public static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.dead).ToList();

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            frame++;
            Input.Edge();
            // Every Frame advances time by a fixed 1/60 second in this stub. Unity measures
            // deltaTime from the real length of each frame.
            Time.unscaledDeltaTime = 1 / 60f;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.t += Time.deltaTime;
            // realtimeSinceStartup here grows by exactly 1/60 per Frame call rather than by
            // wall-clock time as in Unity, so it also stands still between calls.
            Time.rt += 1 / 60.0;
            foreach (var b in Live(b => !b.started)) if (b.on && !b.started) { b.started = true; Send(b, "Start"); }
            // FixedUpdate and the physics step run exactly once per Frame, using that frame's
            // scaled deltaTime. Unity runs them zero or more times per frame on its own fixed
            // timestep.
            if (Time.deltaTime > 0)
            {
                Each("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            Each("Update");
            foreach (var c in routines.ToList())
            {
                if (c.done || c.frame == frame) continue;
                if (!c.owner || !c.owner.go.activeInHierarchy) c.done = true;
                else if (c.wait switch
                {
                    WaitForSeconds _ => Time.t + Eps >= c.until,
                    Coroutine o => o.done,
                    AsyncOperation a => a.isDone,
                    _ => true
                }) Step(c);
            }
            routines.RemoveAll(c => c.done);
            foreach (var i in invokes.Where(i => i.at <= Time.t + Eps).ToList())
            {
                invokes.Remove(i);
                if (i.b) Send(i.b, i.m);
            }
            Each("LateUpdate");
            for (int i = 0; i < doomed.Count; i++)
                if (doomed[i].at <= Time.t + Eps) { var o = doomed[i].o; doomed.RemoveAt(i--); Kill(o); }
            if (load != null) { var (name, op) = load.Value; load = null; LoadNow(name, op); }
        }

        public static void Reset()
        {
            foreach (var g in objects.ToList()) if (g.tr.p == null) Kill(g);
            foreach (var g in objects) g.dead = true;
            objects.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
            load = null;
            frame = 0;
            Time.t = Time.lvl = 0;  // realtimeSinceStartup goes on, as it does in a process
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Random.InitState(0);
            Input.Clear();
            Physics2D.Clear();
            Resources.cache.Clear();
        }

        static List<MonoBehaviour> Live(Func<MonoBehaviour, bool> f) =>
            objects.ToList().SelectMany(g => g.comps).OfType<MonoBehaviour>().Where(b => b.on && f(b)).ToList();

        static void Each(string m) { foreach (var b in Live(b => b.started)) if (b.on) Send(b, m); }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            var t = b.GetType();
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var k = t; m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                    m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(t, name)] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            c.frame = frame;
            try { more = c.e.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                c.done = true;
                foreach (var r in routines.Where(r => r.wait == c && !r.done).ToList()) Step(r);
                return;
            }
            c.wait = c.e.Current;
            if (c.wait is WaitForSeconds w) c.until = Time.t + w.s;
        }

        internal static void WakeOne(MonoBehaviour b)
        {
            if (b.dead || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.on && !b.dead && b.go.activeInHierarchy) { b.on = true; Send(b, "OnEnable"); }
        }

        static void Wake(GameObject g)
        {
            if (building || g.template || g.dead || !g.activeInHierarchy) return;
            foreach (var b in g.comps.OfType<MonoBehaviour>().ToList()) WakeOne(b);
            foreach (var k in g.tr.kids.ToList()) Wake(k.go);
        }

        static void Sleep(GameObject g)
        {
            foreach (var b in g.comps.OfType<MonoBehaviour>().ToList())
                if (b.on) { b.on = false; Send(b, "OnDisable"); }
            foreach (var c in routines) if (c.owner.go == g) c.done = true;
            foreach (var k in g.tr.kids.ToList()) Sleep(k.go);
        }

        internal static void Changed(GameObject g, bool was)
        {
            if (was && !g.activeInHierarchy) Sleep(g);
            else if (!was && g.activeInHierarchy) Wake(g);
        }

        internal static GameObject GO(Object o) => o as GameObject ?? (o as Component)?.go;

        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.tr.kids.ToList().SelectMany(k => Tree(k.go)));

        static void Kill(Object o)
        {
            // Destroying a Transform is silently ignored here. Unity also refuses it, but logs an
            // error saying the GameObject should be destroyed instead.
            if (!o || o is Transform || GO(o)?.template == true) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Sleep(g);
                var all = Tree(g).ToList();
                foreach (var b in all.SelectMany(x => x.comps).OfType<MonoBehaviour>().ToList()) if (b.awoken) Send(b, "OnDestroy");
                g.tr.p?.kids.Remove(g.tr);
                foreach (var x in all)
                {
                    x.dead = true;
                    objects.Remove(x);
                    foreach (var c in x.comps) c.dead = true;
                }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.on) { b.on = false; Send(b, "OnDisable"); }
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.go.comps.Remove(c);
                c.dead = true;
            }
            else o.dead = true;
        }

        static void LoadNow(string name, AsyncOperation op)
        {
            foreach (var g in objects.ToList()) if (!g.dead && g.tr.p == null && !g.dontDestroy) Kill(g);
            Time.lvl = Time.t;
            building = true;
            try { SceneManager.scenes[name](); }
            finally { building = false; }
            foreach (var g in objects.ToList()) if (g.tr.p == null) Wake(g);
            op.isDone = true;
            Log?.Invoke("scene " + name);
        }

        internal static Object Clone(Object original, (Vector3 pos, Quaternion rot)? at)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = GO(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component a && !(a is Transform))
                    for (var t = a.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            CopyField(f, a, kv.Value, map, t.Namespace?.StartsWith("UnityEngine") == true);
            copy.tr.lp = at?.pos ?? src.tr.position;
            copy.tr.lr = at?.rot ?? src.tr.rotation;
            Wake(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name) { layer = s.layer, self = s.self };
            map[s] = g;
            map[s.tr] = g.tr;
            g.tr.lp = s.tr.lp; g.tr.lr = s.tr.lr; g.tr.ls = s.tr.ls;
            foreach (var c in s.comps.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var k in s.tr.kids)
            {
                var kg = CopyTree(k.go, map);
                kg.tr.p = g.tr;
                g.tr.kids.Add(kg.tr);
            }
            return g;
        }

        static void CopyField(FieldInfo f, object from, object to, Dictionary<object, object> map, bool builtin)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) return;
            if (!builtin && !((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serial(f.FieldType))) return;
            f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, builtin));
        }

        static bool UserSerial(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsAbstract
            && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        static Type Elem(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Serial(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsValueType && t.Namespace == "UnityEngine" || (t.IsArray ? t.GetArrayRank() == 1 && Serial(Elem(t)) : Elem(t) is Type e ? Serial(e) : UserSerial(t));

        static object Copy(object v, Type t, Dictionary<object, object> map, bool builtin)
        {
            if (v == null)
            {
                if (builtin) return null;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(Elem(t), 0);
                return Elem(t) != null || UserSerial(t) ? Activator.CreateInstance(t, true) : null;
            }
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var r = Array.CreateInstance(Elem(t), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), Elem(t), map, builtin), i);
                return r;
            }
            var vt = v.GetType();
            if (v is IList l && Elem(vt) != null)
            {
                var r = (IList)Activator.CreateInstance(vt);
                foreach (var x in l) r.Add(Copy(x, Elem(vt), map, builtin));
                return r;
            }
            if (vt.IsPrimitive || vt.IsEnum || v is string || !UserSerial(vt)) return v;
            var n = Activator.CreateInstance(vt, true);
            for (var k = vt; k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    CopyField(f, v, n, map, false);
            return n;
        }
    }

    public static class Time
    {
        internal static double t, rt, lvl;
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)t;
        public static int frameCount => Engine.frame;
        public static float realtimeSinceStartup => (float)rt;
        public static float timeSinceLevelLoad => (float)(t - lvl);
    }

    /// <summary>
    /// Only Return is defined in this stub, whereas Unity's KeyCode has many more members.
    /// </summary>
    public enum KeyCode { Return = 13 }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), released = new HashSet<string>(),
            down = new HashSet<string>(), up = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static List<string> joysticks = new List<string>();

        public static void Press(string name) { if (held.Add(name)) pressed.Add(name); }
        public static void Release(string name) { if (held.Remove(name)) released.Add(name); }
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void PlugJoystick(int n, string name)
        {
            while (joysticks.Count < n) joysticks.Add("");
            joysticks[n - 1] = name;
        }
        internal static void Edge() { down = pressed; up = released; pressed = new HashSet<string>(); released = new HashSet<string>(); }
        internal static void Clear() { held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear(); axes.Clear(); joysticks.Clear(); }

        static string Name(KeyCode k) => k.ToString().ToLowerInvariant();
        /// <summary>
        /// Any key name is accepted and just looked up among the names passed to Press. Unity
        /// throws an ArgumentException for a key name it does not know.
        /// </summary>
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyUp(string name) => up.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(Name(key));
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
        public static bool GetKeyUp(KeyCode key) => GetKeyUp(Name(key));
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetButtonUp(string name) => up.Contains(name);
        /// <summary>
        /// An axis never given to SetAxis reads 0 here, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up. A set value is returned exactly, with
        /// none of the smoothing Unity applies to keyboard axes.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static bool anyKeyDown => down.Count > 0;
        public static string[] GetJoystickNames() => joysticks.ToArray();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message is IFormattable f ? f.ToString(null, System.Globalization.CultureInfo.InvariantCulture) : message?.ToString() ?? "Null");
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 here, whereas Unity reports the actual window
        /// or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static void Register(string path, Func<GameObject> build) { prefabs[path] = build; cache.Remove((path, typeof(GameObject))); }

        public static T Load<T>(string path) where T : Object
        {
            if (cache.TryGetValue((path, typeof(T)), out var o) && o) return (T)o;
            bool was = Engine.templating;
            Engine.templating = true;
            try
            {
                // A GameObject path with no registered builder gives null, as Unity does for a
                // missing asset. Any other type T always yields a fresh instance named after the
                // path, where Unity returns null when no such asset exists.
                if (typeof(T) == typeof(GameObject)) o = prefabs.TryGetValue(path, out var build) ? build() : null;
                else { o = (Object)Activator.CreateInstance(typeof(T), true); o.name = path; }
            }
            finally { Engine.templating = was; }
            cache[(path, typeof(T))] = o;
            return (T)o;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void Register(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            var op = new AsyncOperation();
            Engine.load = (sceneName, op);
            return op;
        }
    }
}
