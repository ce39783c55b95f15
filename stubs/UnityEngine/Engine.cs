// Stands in for the Unity engine's player loop: lifecycle calls, coroutines, Time, Input and the host's frame hooks.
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
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static int sceneToLoad = -1;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void PressKey(KeyCode k) { Input.pressed.Add(k); }

        /// <summary>
        /// Runs exactly one frame with the given delta. Time advances only through these calls, not
        /// from a clock as in Unity, and no FixedUpdate, physics or rendering step runs.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            // Keys passed to PressKey since the last frame count as pressed down for this frame
            // only; Input.down is cleared at the end of the frame.
            Input.down = Input.pressed;
            Input.pressed = new HashSet<KeyCode>();
            foreach (var c in Live()) if (c.on && !c.started && c is MonoBehaviour) { c.started = true; Call(c, "Start"); }
            foreach (var c in Live()) if (c.on && c.started) Call(c, "Update");
            Resume(false);
            foreach (var c in Live())
                if (c.on && c is Animator a) a.Step(Time.deltaTime);
                else if (c.on && c is AudioSource s) s.Advance(Time.unscaledDeltaTime);
            foreach (var c in Live()) if (c.on && c.started) Call(c, "LateUpdate");
            Resume(true);
            Flush();
            if (sceneToLoad >= 0)
            {
                int i = sceneToLoad;
                sceneToLoad = -1;
                // Only root objects without dontDestroy are destroyed. The new scene comes from
                // the host's sceneBuilder callback within this same call, not from scene assets.
                foreach (var g in objects.ToArray()) if (g.transform.parent == null && !g.dontDestroy) Kill(g);
                Flush();
                SceneManager.sceneBuilder?.Invoke(i);
            }
            Input.down.Clear();
            routines.RemoveAll(r => r.done);
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) Kill(g);
            foreach (var g in objects) g.destroyed = true;
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            sceneToLoad = -1;
            Time.timeScale = 1;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            AudioListener.volume = 1;
            Input.pressed.Clear();
            Input.down.Clear();
        }

        static void Flush() { while (doomed.Count > 0) { var o = doomed[0]; doomed.RemoveAt(0); DestroyNow(o); } }

        static List<Component> Live() { return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).ToList(); }

        internal static void Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                if (m.Invoke(target, args) is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        // Lifecycle methods are found by name on the runtime type and its bases, as Unity does.
        internal static void Call(object target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = key.Item1; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m != null) Invoke(m, target, null);
        }

        internal static void Refresh(Component c)
        {
            if (c.destroyed) return;
            bool act = c.go.activeInHierarchy && !c.dying;
            if (act && !c.awoken) { c.awoken = true; Call(c, "Awake"); act = c.go.activeInHierarchy && !c.dying; }
            bool want = act && (!(c is Behaviour b) || b._enabled);
            if (want != c.on) { c.on = want; Call(c, want ? "OnEnable" : "OnDisable"); }
            if (!act) foreach (var r in routines) if (ReferenceEquals(r.owner, c)) r.done = true;
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) Refresh(c);
            foreach (var t in g.transform.children.ToArray()) RefreshTree(t.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g) Kill(g);
            else if (o is Component c)
            {
                c.dying = true;
                Refresh(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else { Call(o, "OnDisable"); Call(o, "OnDestroy"); o.destroyed = true; }
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            g.dying = true;
            RefreshTree(g);
            var all = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            foreach (var x in all) foreach (var c in x.comps.ToArray()) { if (c.awoken) Call(c, "OnDestroy"); c.destroyed = true; }
            foreach (var x in all) { x.destroyed = true; objects.Remove(x); }
            g.transform.Link(null);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        // null, WaitForSeconds, WaitUntil, WWW and the like resume after Update; WaitForEndOfFrame after LateUpdate.
        static void Resume(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done || c.frame >= Time.frameCount && !endOfFrame || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready;
                switch (c.wait)
                {
                    case WaitForSeconds _: ready = Time.time >= c.until; break;
                    case CustomYieldInstruction y: ready = !y.keepWaiting; break;
                    case AsyncOperation a: ready = a.isDone; break;
                    case Coroutine o: ready = o.done; break;
                    default: ready = true; break;
                }
                if (ready) Step(c);
            }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction { public abstract bool keepWaiting { get; } }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        readonly Func<bool> done;
        internal AsyncOperation(Func<bool> done) { this.done = done; }
        public bool isDone { get { return done(); } }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    /// <summary>
    /// Only some of Unity's key codes are defined, and those present keep Unity's numeric values.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
