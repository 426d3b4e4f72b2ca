// Stand-in for UnityEngine (Unity's engine): the frame loop that Unity's player runs (EngineLoop, driven by the
// host), Time with a fixed step, coroutines and their yield instructions, Destroy and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int waitFrame, waitPhase;
        internal double waitUntil;
        internal bool done;
        internal Coroutine waiter;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string level;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        internal static double now, real;
        public static int captureFramerate = 30;
        public static float timeScale = 1f;
        /// <summary>
        /// Here every frame lasts exactly 1/captureFramerate seconds (1/30 by default), whatever
        /// the real time. In Unity, captureFramerate starts at 0 and frame times follow the real
        /// clock.
        /// </summary>
        public static float unscaledDeltaTime => 1f / (captureFramerate > 0 ? captureFramerate : 30);
        public static float deltaTime => unscaledDeltaTime * timeScale;
        public static float time => (float)now;
        /// <summary>
        /// Counts stepped frames rather than the wall clock, unlike Unity, where it gives the real
        /// time since startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;
        internal static void Advance() { now += deltaTime; real += unscaledDeltaTime; }
        internal static void Reset() { now = real = 0; timeScale = 1f; captureFramerate = 30; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    // One frame: pending Starts, Update, coroutines, animations, LateUpdate, end-of-frame coroutines,
    // pending Destroys, then a pending scene load.
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Component> pendingWake = new List<Component>();
        internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        internal static int deferring;
        static bool inFrame, loading;
        static int phase = Outside;
        static string pendingLevel;
        static AsyncOperation pendingOp;
        const int InFrame = 1, EndOfFrame = 2, Outside = 3;

        public static bool quitRequested { get; internal set; }
        public static int frameCount { get; private set; }

        public static void Step()
        {
            if (inFrame) throw new InvalidOperationException("EngineLoop.Step called during a frame");
            inFrame = true;
            phase = InFrame;
            frameCount++;
            Time.Advance();
            try
            {
                foreach (AsyncOperation op in asyncOps.ToArray())
                {
                    if (op.progress >= 1f) continue;
                    // Each async load gains 0.25 per frame and finishes on its fourth frame,
                    // unlike Unity, where progress follows the actual loading work.
                    op.progress = Math.Min(1f, op.progress + 0.25f);
                    if (op.progress >= 1f) { pendingLevel = op.level; pendingOp = op; }
                }
                asyncOps.RemoveAll(op => op.progress >= 1f);
                for (int i = 0; i < behaviours.Count; i++)
                {
                    if (!(behaviours[i] is MonoBehaviour b) || b.started || !b.live || b.destroyed) continue;
                    b.started = true;
                    if (Call(b.msgs.start, b) is IEnumerator routine) b.StartCoroutine(routine);
                }
                for (int i = 0; i < behaviours.Count; i++)
                    if (behaviours[i] is MonoBehaviour b && b.started && b.live && !b.destroyed) Call(b.msgs.update, b);
                ResumeCoroutines(false);
                for (int i = 0; i < behaviours.Count; i++)
                    if (behaviours[i] is Animation a && a.live && !a.destroyed) a.Advance(Time.deltaTime);
                for (int i = 0; i < behaviours.Count; i++)
                    if (behaviours[i] is MonoBehaviour b && b.started && b.live && !b.destroyed) Call(b.msgs.lateUpdate, b);
                phase = EndOfFrame;
                ResumeCoroutines(true);
                while (pendingDestroy.Count > 0)
                {
                    Object[] list = pendingDestroy.ToArray();
                    pendingDestroy.Clear();
                    foreach (Object o in list) DestroyNow(o);
                }
                if (pendingLevel != null)
                {
                    string level = pendingLevel;
                    AsyncOperation op = pendingOp;
                    pendingLevel = null; pendingOp = null;
                    LoadNow(level, op);
                }
            }
            finally
            {
                inFrame = false;
                phase = Outside;
                Compact();
            }
        }

        static void Compact()
        {
            lock (objects) objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            Camera.all.RemoveAll(c => c.destroyed);
        }

        public static void Reset()
        {
            GameObject[] all;
            lock (objects) all = objects.ToArray();
            foreach (GameObject g in all)
                if (!g.destroyed && g.transform.parentT == null) DestroyTree(g);
            lock (objects) objects.Clear();
            behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); pendingWake.Clear(); asyncOps.Clear();
            Camera.all.Clear();
            deferring = 0; inFrame = false; loading = false; phase = Outside;
            pendingLevel = null; pendingOp = null;
            quitRequested = false;
            frameCount = 0;
            Time.Reset();
            Input.Clear();
            Application.scenes.Clear();
            Application.loadedLevelName = "";
            Resources.prefabs.Clear();
        }

        // Scenes: a load asked for during a frame (or during another load) happens at the end of the frame.
        internal static void LoadLevel(string name, AsyncOperation op)
        {
            if (inFrame || loading) { pendingLevel = name; pendingOp = op; }
            else LoadNow(name, op);
        }

        static void LoadNow(string name, AsyncOperation op)
        {
            if (!Application.scenes.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered");
                if (op != null) op.isDone = true;
                return;
            }
            loading = true;
            try
            {
                GameObject[] all;
                lock (objects) all = objects.ToArray();
                foreach (GameObject g in all)
                    if (!g.destroyed && g.transform.parentT == null && !g.isPrefab) DestroyTree(g);
                Application.loadedLevelName = name;
                deferring++;
                try { builder(); }
                finally
                {
                    deferring--;
                    for (int i = 0; i < pendingWake.Count; i++) { pendingWake[i].queued = false; pendingWake[i].Refresh(); }
                    pendingWake.Clear();
                }
            }
            finally { loading = false; }
            if (op != null) { op.progress = 1f; op.isDone = true; }
            if (pendingLevel != null && !inFrame)
            {
                string next = pendingLevel;
                AsyncOperation nextOp = pendingOp;
                pendingLevel = null; pendingOp = null;
                LoadNow(next, nextOp);
            }
        }

        internal static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { level = name };
            asyncOps.Add(op);
            return op;
        }

        // Destroy: at the end of the frame; the object and its children get OnDisable and OnDestroy.
        internal static void Destroy(Object obj)
        {
            if (Object.Dead(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.Dead(obj)) return;
            if (obj is GameObject g) DestroyTree(g);
            else if (obj is Transform t) DestroyTree(t.gameObject);
            else if (obj is Component c) { c.Kill(); c.go?.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            if (g.destroyed) return;
            g.dying = true;
            GameObject.RefreshTree(g);
            Kill(g);
            g.transform.parentT?.children.Remove(g.transform);
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) c.Kill();
            foreach (Transform child in g.transform.children.ToArray()) Kill(child.go);
            g.destroyed = true;
        }

        // Coroutines: run at once to their first yield, then resumed by the frames as their yield asks.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            for (int i = 0; i < coroutines.Count; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done) continue;
                if (Object.Dead(c.owner)) { c.done = true; continue; }
                if (Ready(c, endOfFrame)) Resume(c);
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame && (c.waitFrame < frameCount || c.waitPhase < EndOfFrame);
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.now >= c.waitUntil - 1e-6;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine child) return child.done;
            return c.waitFrame < frameCount;
        }

        static void Resume(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                Coroutine parent = c.waiter;
                c.waiter = null;
                if (parent != null && !parent.done && parent.wait == c && !Object.Dead(parent.owner)) Resume(parent);
                return;
            }
            object w = c.routine.Current;
            c.waitFrame = frameCount;
            c.waitPhase = inFrame ? phase : Outside;
            if (w is IEnumerator nested) w = StartCoroutine(c.owner, nested);
            c.wait = w;
            if (w is WaitForSeconds s) c.waitUntil = Time.now + s.seconds;
            if (w is Coroutine child && !child.done) child.waiter = c;
        }

        // Reflection helpers: message methods of game types, and calls that log what they throw, as Unity does.
        internal static object Call(MethodInfo method, object target, object[] args = null)
        {
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, bool oneArgument)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, oneArgument), out MethodInfo found)) return found;
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && (m.GetParameters().Length == 0 || oneArgument && m.GetParameters().Length == 1)) { found = m; break; }
                return methods[(type, name, oneArgument)] = found;
            }
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out Type found)) return found;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = a.GetType(name);
                    if (found != null && typeof(Component).IsAssignableFrom(found)) break;
                    found = null;
                }
                if (found != null) types[name] = found;
                return found;
            }
        }
    }
}
