// Stand-in for the Unity player's frame loop: MonoBehaviour messages by name (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines with nested IEnumerators and yield
// instructions, Invoke, Destroy at the end of the frame, and work handed to the main thread. An
// exception thrown from a message, a coroutine or a callback is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static int buildingAsset;
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<(float time, Action action)> timers = new List<(float, Action)>();
        static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Frames run so far.</summary>
        public static int frameCount { get; private set; }

        /// <summary>Runs an action with newly made GameObjects kept out of the scene (prefab assets).</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            buildingAsset++;
            try { return build(); }
            finally { buildingAsset--; }
        }

        /// <summary>Hands work to the main thread; it runs inside the next frame.</summary>
        public static void RunOnMainThread(Action action) => mainThread.Enqueue(action);

        internal static void AddTimer(float delay, Action action) => timers.Add((Time.time + delay, action));

        internal class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + time, repeat = repeat });

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message by name as Unity does; false when the object has no such method.</summary>
        public static bool CallMessage(Object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name, 1);
            if (m == null || arg == null && m.GetParameters()[0].ParameterType.IsValueType)
                m = FindMethod(target.GetType(), name, 0) ?? m;
            if (m == null) return false;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator e && target is MonoBehaviour mb && name == "Start") mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
            return true;
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabledFlag) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            CallMessage(mb, "OnEnable");
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        /// <summary>Sends the activation or deactivation messages down a subtree whose active state changed.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset) return;
            if (nowActive)
            {
                if (!go.activeInHierarchy) return;
                foreach (var c in go.components.ToArray()) if (go.activeInHierarchy) Activate(c);
                foreach (var ch in go.transform.children.ToArray())
                    if (ch.gameObject.selfActive) ActiveChanged(ch.gameObject, true);
            }
            else
            {
                foreach (var ch in go.transform.children.ToArray())
                    if (ch.gameObject.selfActive) ActiveChanged(ch.gameObject, false);
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !mb.awoken) continue;
                    if (mb.enabledFlag) CallMessage(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void Teardown(MonoBehaviour mb, bool wasActive)
        {
            if (mb.destroyed) return;
            if (wasActive && mb.awoken && mb.enabledFlag) CallMessage(mb, "OnDisable");
            mb.StopAllCoroutines();
            if (mb.awoken) CallMessage(mb, "OnDestroy");
            invokes.RemoveAll(i => i.target == mb);
            pendingStart.Remove(mb);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabledFlag && mb.started) yield return mb;
            }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in batch)
                {
                    if (mb.destroyed || mb.started) continue;
                    if (!mb.enabledFlag || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    CallMessage(mb, "Start");
                }
            }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        /// <summary>Runs one frame: Start, FixedUpdate, the bodies' moves by their velocity, main-thread work, Update, coroutines, Invoke,
        /// LateUpdate, OnGUI, end of frame, then the queued Destroy calls.</summary>
        public static void Frame()
        {
            Time.Advance();
            frameCount++;
            RunStarts();
            // FixedUpdate runs exactly once per frame here, whatever fixedDeltaTime holds; Unity
            // runs it zero or more times per frame so that physics keeps pace with fixedDeltaTime.
            foreach (var mb in Running().ToArray()) if (!mb.destroyed) CallMessage(mb, "FixedUpdate");
            ResumeCoroutines(Coroutine.Wait.FixedUpdate);
            // This is the whole physics step of this stub: each Rigidbody moves by velocity times
            // fixedDeltaTime, with none of the gravity, forces or collisions that Unity's physics
            // applies.
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.transform.position += body.velocity * Time.fixedDeltaTime;
            while (mainThread.TryDequeue(out var work)) Guard(work);
            RunStarts();
            foreach (var mb in Running().ToArray()) if (!mb.destroyed && mb.enabledFlag) CallMessage(mb, "Update");
            ResumeCoroutines(Coroutine.Wait.Frame);
            foreach (var t in timers.Where(t => t.time <= Time.time).ToArray())
            {
                timers.Remove(t);
                Guard(t.action);
            }
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                if (inv.repeat >= 0) inv.time += Math.Max(inv.repeat, Time.deltaTime); else invokes.Remove(inv);
                if (inv.target && inv.target.gameObject.activeInHierarchy || inv.target && inv.repeat < 0)
                    CallMessage(inv.target, inv.method);
            }
            foreach (var mb in Running().ToArray()) if (!mb.destroyed && mb.enabledFlag) CallMessage(mb, "LateUpdate");
            GUI.buttons.Clear();
            // OnGUI runs once per frame here; Unity calls it once per GUI event, often several
            // times a frame.
            foreach (var mb in Running().ToArray()) if (!mb.destroyed && mb.enabledFlag) CallMessage(mb, "OnGUI");
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            FlushDestroy();
        }

        internal static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) if (!o.destroyed) o.DestroyNow();
            }
        }

        static void ResumeCoroutines(Coroutine.Wait phase)
        {
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || go.isAsset) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.coroutines.Count == 0) continue;
                    foreach (var co in mb.coroutines.ToArray())
                        if (!co.finished && co.ReadyFor(phase)) co.Step();
                }
            }
        }

        /// <summary>Runs frames; with pace, sleeps so that frames follow real time.</summary>
        public static void Run(int frames, bool pace = false)
        {
            for (int i = 0; i < frames; i++)
            {
                var start = DateTime.UtcNow;
                Frame();
                if (pace)
                {
                    var left = TimeSpan.FromSeconds(Time.fixedStep) - (DateTime.UtcNow - start);
                    if (left > TimeSpan.Zero) System.Threading.Thread.Sleep(left);
                }
            }
        }

        /// <summary>Runs frames until the game time has moved on by the given seconds.</summary>
        public static void RunSeconds(float seconds, bool pace = false)
        {
            var end = Time.time + seconds;
            do Run(1, pace); while (Time.time < end - 1e-4f);
        }

        /// <summary>Runs frames until the condition holds, or until both the game time and the real time limit
        /// have passed (replies from other threads need real time); true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 10f, bool pace = false)
        {
            var end = Time.time + maxSeconds;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (Time.time >= end && clock.Elapsed.TotalSeconds >= maxSeconds) return false;
                Run(1, pace);
                if (!pace && mainThread.IsEmpty) System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Throws away every object, queue and setting of the running game (tests start afresh).</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) if (go.transform.parentT == null) go.DestroyNow();
            GameObject.all.Clear();
            AssetBundle.UnloadAllAssetBundles(true);
            destroyQueue.Clear();
            invokes.Clear();
            pendingStart.Clear();
            timers.Clear();
            while (mainThread.TryDequeue(out _)) { }
            Time.ResetClock();
            Application.ResetQuit();
            SceneManagement.SceneManager.ResetScenes();
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, FixedUpdate, EndOfFrame }
        readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool ReadyFor(Wait phase)
        {
            switch (waitingOn)
            {
                case WaitForFixedUpdate _: return phase == Wait.FixedUpdate;
                case WaitForEndOfFrame _: return phase == Wait.EndOfFrame;
                default:
                    if (phase != Wait.Frame) return false;
                    switch (waitingOn)
                    {
                        case WaitForSeconds w: return Time.time >= w.until;
                        case WaitForSecondsRealtime r: return !r.keepWaiting;
                        case CustomYieldInstruction c: return !c.keepWaiting;
                        case Coroutine co: return co.finished;
                        case AsyncOperation op: return op.isDone;
                        default: return true;
                    }
            }
        }

        internal void Step()
        {
            while (!finished)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                if (cur is WaitForSeconds w) w.until = Time.time + w.seconds;
                waitingOn = cur;
                return;
            }
        }

        void Finish()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public bool isDone => done;
        public float progress => done ? 1f : progressValue;
        internal float progressValue;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        Action<AsyncOperation> completedHandlers;

        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }

        internal void Complete()
        {
            if (done) return;
            done = true;
            completedHandlers?.Invoke(this);
        }
    }

    public static class Time
    {
        /// <summary>Seconds of game time per frame.</summary>
        public static float fixedStep = 1f / 30f;
        static float mTime, mUnscaledTime;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static float time => mTime;
        public static float unscaledTime => mUnscaledTime;
        /// <summary>
        /// Every frame lasts exactly fixedStep of game time, scaled by timeScale, however long it
        /// really took; in Unity deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => fixedStep * timeScale;
        public static float unscaledDeltaTime => fixedStep;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 1f / 30f;
        public static float fixedTime => mTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => Engine.frameCount;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        /// <summary>
        /// Counts from the last ResetClock, not from a scene load; Unity's timeSinceLevelLoad
        /// restarts when a scene loads.
        /// </summary>
        public static float timeSinceLevelLoad => mTime;

        internal static void Advance()
        {
            mTime += fixedStep * timeScale;
            mUnscaledTime += fixedStep;
        }

        internal static void ResetClock()
        {
            mTime = 0;
            mUnscaledTime = 0;
            timeScale = 1;
        }
    }
}
