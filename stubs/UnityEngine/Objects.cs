// Stand-in for Unity's UnityEngine: Object, GameObject, Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model in plain C#. A destroyed flag makes an Object test false and
    /// compare equal to null, and each GameObject holds a component list and a Transform hierarchy.
    /// MonoBehaviour coroutines, delayed invokes and destroys are queued in lists on Engine, which
    /// wakes, steps and removes them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type[] types;
        public RequireComponent(Type a, Type b = null, Type c = null) { types = new[] { a, b, c }; }
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string m) : base(m) { } }

    public class Object
    {
        string _name = "";
        [NonSerialized] internal bool dead;
        public virtual string name { get => _name; set => _name = value; }

        internal void Check()
        {
            if (dead) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }
        public static implicit operator bool(Object o) => (object)o != null && !o.dead;
        public static bool operator ==(Object a, Object b) => !a && !b || (object)a == b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && dead;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0) => Engine.doomed.Add((obj, t <= 0 ? double.MinValue : Time.t + t));
        public static void DontDestroyOnLoad(Object target) => Engine.GO(target).dontDestroy = true;
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, (position, rotation));
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => !g.dead && g.activeInHierarchy).SelectMany(g => g.comps.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool self = true, dontDestroy, template;
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            template = Engine.templating;
            tr = new Transform { go = this };
            comps.Add(tr);
            if (!template) Engine.objects.Add(this);
        }
        public Transform transform { get { Check(); return tr; } }
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (tr.p == null || tr.p.go.activeInHierarchy);
        public void SetActive(bool value)
        {
            Check();
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            Engine.Changed(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var q in r.types)
                    if (q != null && !q.IsAbstract && !comps.Any(q.IsInstanceOfType)) AddComponent(q);
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour b && !template && !Engine.building) Engine.WakeOne(b);
            return c;
        }
        public T GetComponent<T>() { Check(); return comps.OfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Unlike GetComponent, this skips the destroyed check, so a destroyed object still returns
        /// its components, whereas Unity throws MissingReferenceException.
        /// </summary>
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => Below<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Below<T>(includeInactive).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.p)
                if (t.go.activeInHierarchy && t.go.comps.OfType<T>().Any()) return t.go.comps.OfType<T>().First();
            return default;
        }
        IEnumerable<T> Below<T>(bool all)
        {
            Check();
            if (!all && !activeInHierarchy) return Enumerable.Empty<T>();
            return comps.OfType<T>().Concat(tr.kids.ToList().SelectMany(k => k.go.Below<T>(all)));
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get { Check(); return go; } }
        public Transform transform { get { Check(); return go.tr; } }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && b.awoken && go.activeInHierarchy)
                {
                    if (value) Engine.WakeOne(b);
                    else if (b.on) { b.on = false; Engine.Send(b, "OnDisable"); }
                }
            }
        }
        public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, on, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { e = routine, owner = this, frame = Engine.frame };
            Engine.routines.Add(c);
            Engine.Step(c);
            return c;
        }
        public void StopAllCoroutines() { foreach (var c in Engine.routines) if (c.owner == (object)this) c.done = true; }
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.t + time));
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator e;
        internal MonoBehaviour owner;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float s;
        public WaitForSeconds(float seconds) { s = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => p == null ? lp : p.Point(lp); set => lp = p == null ? value : p.InverseTransformPoint(value); }
        public Quaternion rotation { get => p == null ? lr : p.rotation * lr; set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        /// <summary>
        /// Multiplies local scales per axis up the parent chain and ignores rotation, whereas
        /// Unity's lossyScale takes parent rotation into account.
        /// </summary>
        public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Transform root => p == null ? this : p.root;

        internal Vector3 Point(Vector3 v)
        {
            v = lp + lr * Vector3.Scale(ls, v);
            return p == null ? v : p.Point(v);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p != null) v = p.InverseTransformPoint(v);
            return Div(Quaternion.Inverse(lr) * (v - lp), ls);
        }
        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
        public void Rotate(Vector3 axis, float angle) => lr = lr * Quaternion.AngleAxis(angle, axis);

        public Transform parent
        {
            get => p;
            set
            {
                Check();
                Vector3 pos = position, sc = lossyScale;
                Quaternion rot = rotation;
                bool was = go.activeInHierarchy;
                p?.kids.Remove(this);
                p = value;
                p?.kids.Add(this);
                position = pos;
                rotation = rot;
                ls = p == null ? sc : Div(sc, p.lossyScale);
                Engine.Changed(go, was);
            }
        }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.kids.FirstOrDefault(k => k.go.name == part)) == null) return null;
            return t;
        }
        public void SetAsLastSibling()
        {
            if (p == null) return;
            p.kids.Remove(this);
            p.kids.Add(this);
        }
    }
}
