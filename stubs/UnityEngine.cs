// Stand-in for the Unity engine (core), written for this project: objects, components, the scene
// hierarchy, messages by name, the player loop on simulated time, coroutines, Time, Input, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string objName;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj, float t = 0)
        {
            if (!IsNull(obj))
            {
                Player.doomed.Add((obj, Player.now + t));
            }
        }
        /// <summary>
        /// Does nothing here, unlike Unity, which moves the object to a scene kept across scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
        internal virtual void DestroyNow() { destroyed = true; }
        internal Object Clone() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Copier.Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Copier.Instantiate(original, parent); }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

        internal virtual void Teardown(bool wasActive) { destroyed = true; }
        internal override void DestroyNow()
        {
            Teardown(go.activeInHierarchy);
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && go.activeInHierarchy)
                {
                    if (value) mb.Wake(); else mb.Sleep(false);
                }
            }
        }
        public bool isActiveAndEnabled { get { return on && !destroyed && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enableSent;

        internal void Wake()
        {
            if (destroyed || !go.activeInHierarchy) return;
            if (!awoken)
            {
                awoken = true;
                Player.live.Add(this);
                Messages.Call(this, "Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (enabled && !enableSent)
            {
                enableSent = true;
                Messages.Call(this, "OnEnable");
            }
        }

        internal void Sleep(bool stopCoroutines)
        {
            if (enableSent)
            {
                enableSent = false;
                Messages.Call(this, "OnDisable");
            }
            if (stopCoroutines) StopAllCoroutines();
        }

        internal override void Teardown(bool wasActive)
        {
            if (destroyed) return;
            Sleep(true);
            if (awoken) Messages.Call(this, "OnDestroy");
            Player.live.Remove(this);
            destroyed = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Player.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { routine.done = true; }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Player.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool asset;   // part of a prefab asset (or a copy being made): out of the scene
        internal bool active = true;

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            // Every object gets a RectTransform here, unlike Unity, where a new GameObject gets a
            // plain Transform. Casting transform to RectTransform therefore always succeeds in
            // this stub.
            transform = new RectTransform();
            transform.go = this;
            components.Add(transform);
            if (!asset) roots.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any string is accepted and compared here, unlike Unity, which logs an error when the tag
        /// is not defined in the project.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.up != null ? transform.up.go.activeInHierarchy : !asset); }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was) ActivationChanged(!was);
        }

        internal void ActivationChanged(bool now)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (now) mb.Wake(); else if (!activeInHierarchy) mb.Sleep(true);
            }
            foreach (Transform child in transform.kids.ToArray())
            {
                if (child.go.active && child.go.activeInHierarchy == now) child.go.ActivationChanged(now);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null) AddComponent(r.type);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy) mb.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            if (includeInactive || active) Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            list.AddRange(components.OfType<T>());
            foreach (Transform child in transform.kids)
            {
                if (includeInactive || child.go.active) child.go.Collect(list, includeInactive);
            }
        }

        // Calls the method by name (public or not, base classes included) on every behaviour here.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= Messages.Call(mb, methodName, value, true);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // A name anywhere in the scene, or an "a/b/c" path ("/a/b" from a root only); active objects.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] segs = name.TrimStart('/').Split('/');
            IEnumerable<GameObject> starts = name[0] == '/' ? roots.Where(r => r.activeInHierarchy).ToList() : Scene();
            foreach (GameObject g in starts)
            {
                if (g.name != segs[0]) continue;
                Transform t = g.transform.Walk(segs, 1, true);
                if (t != null) return t.go;
            }
            return null;
        }

        // Active scene objects, depth first from the roots.
        internal static IEnumerable<GameObject> Scene()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject r in roots.ToArray()) if (r.activeInHierarchy) r.AddTree(all);
            return all;
        }
        void AddTree(List<GameObject> all)
        {
            all.Add(this);
            foreach (Transform c in transform.kids) if (c.go.active) c.go.AddTree(all);
        }

        internal void Teardown(bool wasActive)
        {
            foreach (Component c in components.ToArray()) c.Teardown(wasActive);
            foreach (Transform child in transform.kids.ToArray()) child.go.Teardown(wasActive && child.go.active);
            destroyed = true;
        }
        internal override void DestroyNow()
        {
            Teardown(activeInHierarchy);
            transform.Detach();
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform up;
        [NonSerialized] internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 position
        {
            // World position is the parent's position plus localPosition. Rotation and localScale
            // of the parents are ignored, unlike Unity, which applies the parents' rotation and
            // scale.
            get { return up == null ? localPosition : up.position + localPosition; }
            set { localPosition = up == null ? value : value - up.position; }
        }

        public Transform parent { get { return up; } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int index) { return kids[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == up) return;
            for (Transform t = p; t != null; t = t.up)
            {
                if (t == this) { Debug.LogError("SetParent: " + name + " would become its own child"); return; }
            }
            Vector3 world = position;
            bool was = go.activeInHierarchy;
            Detach();
            up = p;
            if (p != null) p.kids.Add(this);
            else if (!go.asset) GameObject.roots.Add(go);
            if (worldPositionStays) position = world;
            if (go.activeInHierarchy != was) go.ActivationChanged(!was);
        }
        internal void Detach()
        {
            if (up != null) up.kids.Remove(this); else GameObject.roots.Remove(go);
            up = null;
        }

        List<Transform> Siblings() { return up != null ? up.kids : GameObject.roots.Select(g => g.transform).ToList(); }
        public int GetSiblingIndex() { return Siblings().IndexOf(this); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetSiblingIndex(int index)
        {
            if (up == null)
            {
                GameObject.roots.Remove(go);
                GameObject.roots.Insert(Math.Clamp(index, 0, GameObject.roots.Count), go);
                return;
            }
            up.kids.Remove(this);
            up.kids.Insert(Math.Clamp(index, 0, up.kids.Count), this);
        }

        // A child by "a/b/c" path, inactive ones included.
        public Transform Find(string n) { return Walk(n.Split('/'), 0, false); }
        internal Transform Walk(string[] segs, int i, bool activeOnly)
        {
            if (i == segs.Length) return this;
            foreach (Transform c in kids)
            {
                if (c.go.name != segs[i] || (activeOnly && !c.go.active)) continue;
                Transform r = c.Walk(segs, i + 1, activeOnly);
                if (r != null) return r;
            }
            return null;
        }

        internal override void Teardown(bool wasActive) { destroyed = true; }
        internal override void DestroyNow() { Debug.LogError("Destroying the transform component of a GameObject is not allowed."); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // Maps straight onto localPosition x and y, unlike Unity, where anchoredPosition is
            // the pivot's offset from the anchor reference point. sizeDelta is only stored and
            // changes no size.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get; set; }
    }

    // Messages found by name through reflection: public or private, the most derived one wins.
    static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int args)
        {
            if (cache.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethod && x.GetParameters().Length == args);
            }
            return cache[(type, name, args)] = m;
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = (withArg ? Find(mb.GetType(), name, 1) : null) ?? Find(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e)
            {
                Fail(mb.GetType().Name + "." + name, e);
            }
            return true;
        }

        internal static void Fail(string where, Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string at = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
            Debug.LogError(where + ": " + e.GetType().FullName + ": " + e.Message + at);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int steppedIn;   // the frame of the last step: a wait never ends in the frame it began
        Coroutine waitFor;
        double until;
        bool realtime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (steppedIn == Player.frames) return false;
                return waitFor != null ? waitFor.done : (realtime ? Player.unscaledNow : Player.now) >= until - 1e-6;
            }
        }

        // Runs until the next yield that waits; nested enumerators run in place.
        internal void Step()
        {
            steppedIn = Player.frames;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    string n = top.GetType().Name;
                    int a = n.IndexOf('<'), b = n.IndexOf('>');
                    Messages.Fail(owner.GetType().Name + "." + (a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n), e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                waitFor = null;
                realtime = false;
                until = 0;
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                if (y is Coroutine c) waitFor = c;
                else if (y is WaitForSeconds w) until = Player.now + w.seconds;
                else if (y is WaitForSecondsRealtime r) { realtime = true; until = Player.unscaledNow + r.seconds; }
                return;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    /// <summary>
    /// Coroutine.Step does not recognise this type. Yielding one resumes the coroutine on the next
    /// Frame(), like yield null, unlike Unity, which resumes it at the end of the same frame.
    /// </summary>
    public sealed class WaitForEndOfFrame { }

    // The player loop: one Frame() is 1/30 s of simulated time.
    public static class Player
    {
        internal const double Step = 1.0 / 30;
        internal static double now, unscaledNow;
        internal static int frames;
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly List<Action> updaters = new List<Action>();

        public static void AddUpdater(Action a) { updaters.Add(a); }

        public static void Run(float seconds)
        {
            double end = unscaledNow + seconds - 1e-6;
            while (unscaledNow < end) Frame();
        }

        public static void Frame()
        {
            frames++;
            now += Step * Time.timeScale;
            unscaledNow += Step;
            Input.BeginFrame();
            foreach (MonoBehaviour mb in live.ToArray())
            {
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
            }
            // Only Start and Update are sent in this loop. FixedUpdate and LateUpdate are never
            // called here, unlike in Unity.
            foreach (MonoBehaviour mb in live.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
                else if (c.Ready) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Action a in updaters.ToArray())
            {
                try { a(); }
                catch (Exception e) { Messages.Fail(a.Method.DeclaringType?.Name + "." + a.Method.Name, e); }
            }
            for (int n = 0; n < 100; n++)
            {
                var due = doomed.Where(d => d.at <= now + 1e-6).ToList();
                if (due.Count == 0) break;
                doomed.RemoveAll(d => d.at <= now + 1e-6);
                foreach (var d in due) if (d.obj) d.obj.DestroyNow();
            }
            Input.EndFrame();
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/30 s scaled by timeScale, not a measured frame time as in Unity. For example,
        /// timeScale 0.5 always gives about 0.0167.
        /// </summary>
        public static float deltaTime { get { return (float)(Player.Step * timeScale); } }
        public static int frameCount { get { return Player.frames; } }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static readonly HashSet<int> nextButtons = new HashSet<int>(), buttons = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Exists only in this stub. A key set here reads as down during the next Frame() only,
        /// because BeginFrame moves it into keys and EndFrame clears it. Held keys are not tracked.
        /// </summary>
        public static void SetKeyDown(KeyCode k) { nextKeys.Add(k); }
        public static void SetMouseButtonDown(int b) { nextButtons.Add(b); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }

        internal static void BeginFrame()
        {
            keys.UnionWith(nextKeys);
            nextKeys.Clear();
            buttons.UnionWith(nextButtons);
            nextButtons.Clear();
        }
        internal static void EndFrame()
        {
            keys.Clear();
            buttons.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static event Action<LogType, string> Logged;

        static void Write(LogType type, object message)
        {
            // Logs go to standard output, one line each, with line breaks turned into spaces,
            // unlike Unity's console, which keeps them. Assert and Exception are printed with the
            // tag Error.
            string text = (message == null ? "Null" : message.ToString()).Replace("\r\n", " ").Replace('\n', ' ');
            string tag = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : "Error";
            Console.WriteLine("[" + tag + "] " + text);
            Logged?.Invoke(type, text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
