/*
 * xUnit facts drive the game framework through a simulated engine loop (Engine.Frame, RunSeconds,
 * RunUntil) and assert on what its managers, screens, events, timers, pools, audio, asset loading,
 * scenes, entities, input and helper tools do. Static state such as CountingMa.calls, UIMa,
 * EventMa and Debug.output is shared across facts, so the "engine" collection runs them one after
 * another. The constructor resets the world before each fact. Facts that need the real start-up
 * first call Boot, which loads the boot scene and waits for the first interactive screen. Small
 * nested components record the callbacks the framework makes so the order and count of those calls
 * can be checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using TorroNia;
using TorroNia.ECS;
using TorroNia.PD;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The TorroNia framework's jobs (JOBS.md F).</summary>
    [Collection("engine")]
    public class FrameworkTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every fact, so TestWorld.Reset runs before
        /// each test and no fact sees scene objects left by another.
        /// </summary>
        public FrameworkTests() => TestWorld.Reset();

        /// <summary>
        /// A manager that only records its own name when Init runs, so tests can check which
        /// managers were initialised, how often and in what order.
        /// </summary>
        public class CountingMa : MonoBehaviour, IMa
        {
            /// <summary>
            /// Static and shared by every instance and every fact, so each test clears it before it
            /// asserts on the recorded order.
            /// </summary>
            public static List<string> calls = new List<string>();
            /// <summary>
            /// Name of a manager to report as not ready; null means none is held back.
            /// </summary>
            public static string late;
            bool init;
            /// <summary>
            /// Readiness needs both a finished Init and a name different from late, so setting late
            /// to an object's name keeps that manager pending until late is cleared.
            /// </summary>
            public bool IsInit => init && name != late;
            public void Init() { calls.Add(name); init = true; }
            public void Release() { }
        }

        /// <summary>
        /// A framework subclass that counts OnTorroNiaInit calls and, when startMB is set, adds one
        /// CountingMa of that name during start-up, to test managers added mid-start.
        /// </summary>
        public class TestFrameWork : GameFrameWorkMa
        {
            /// <summary>
            /// Static counter read by RunUntil conditions, so each fact resets it before creating a
            /// framework.
            /// </summary>
            public static int initCalls;
            public static string startMB;
            protected override void OnTorroNiaInit() => initCalls++;
            /// <summary>
            /// With startMB null nothing is added, which keeps the first framework in F1 from
            /// gaining a manager of its own.
            /// </summary>
            protected override void OnTorroNiaStartInit() { if (startMB != null) AddMB<CountingMa>(startMB); }
        }

        /// <summary>The boot scene up to the first screen after the launch screen.</summary>
        static GameInit Boot()
        {
            SceneManager.LoadScene("Boot");
            // RunUntil's result tells whether the condition held within its limit, so the assert
            // fails Boot when neither first screen appears.
            Assert.True(Engine.RunUntil(() => UIMa.IsShowUI(EUI.UIPrivacyPolicy) || UIMa.IsShowUI(EUI.UILogin)));
            return GameInit.Game;
        }

        /// <summary>
        /// Swaps Debug.output for a fresh writer and returns it, so later asserts see only text
        /// logged after this call. The cast works because an assignment expression yields the
        /// assigned value.
        /// </summary>
        static StringWriter Log() => (StringWriter)(Debug.output = new StringWriter());

        [Fact]
        public void F1_FrameworkWakesCollectsManagersInitsThemAndCallsOnTorroNiaInit()
        {
            CountingMa.calls.Clear();
            TestFrameWork.initCalls = 0;
            var root = new GameObject("Root");
            // The root stays inactive while its children are attached, so when it activates the
            // framework's start-up sees the whole hierarchy at once.
            root.SetActive(false);
            var fw = root.AddComponent<TestFrameWork>();
            foreach (var n in new[] { "A", "B" })
                new GameObject(n, typeof(CountingMa)).transform.SetParent(root.transform);
            // A third manager that is deactivated before the root wakes, to show inactive managers
            // do not get Init.
            var off = new GameObject("Off", typeof(CountingMa));
            off.transform.SetParent(root.transform);
            off.SetActive(false);
            root.SetActive(true);

            // The framework is expected to create three child objects named effect, entity and ui
            // and expose them as fields.
            Assert.Equal(new[] { "effect", "entity", "ui" }, new[] { fw.effect.name, fw.entity.name, fw.ui.name });
            // Three entries are expected in maAll, yet only A and B reach Init below, so being
            // listed does not mean the deactivated Off is initialised.
            Assert.Equal(3, fw.maAll.Count);
            // The result is not asserted here; the checks that follow fail on their own if
            // start-up never finished.
            Engine.RunUntil(() => TestFrameWork.initCalls > 0, 3);
            Assert.Equal(new[] { "A", "B" }, CountingMa.calls);
            Assert.Equal(1, TestFrameWork.initCalls);
            // The framework registers itself as the GameFrameWorkMa singleton when it wakes.
            Assert.Same(fw, SingletonMono<GameFrameWorkMa>.I);

            // a manager added while the framework starts is inited once
            UnityEngine.Object.DestroyImmediate(root);
            CountingMa.calls.Clear();
            // startMB is static, so the second framework's start hook adds a CountingMa named S;
            // the expected calls of exactly ["S"] show it is initialised once, not again by the
            // general pass.
            TestFrameWork.startMB = "S";
            new GameObject("Root2", typeof(TestFrameWork));
            // initCalls is still 1 from the first framework, so waiting for a value above 1 waits
            // for the second framework's own OnTorroNiaInit.
            Assert.True(Engine.RunUntil(() => TestFrameWork.initCalls > 1, 3));
            Assert.Equal(new[] { "S" }, CountingMa.calls);
        }

        [Fact]
        public void F1_PacksSkipDuplicatesAndRemoveMBLeavesNoStaleManager()
        {
            CountingMa.calls.Clear();
            var fw = new GameObject("Root", typeof(TestFrameWork)).GetComponent<TestFrameWork>();
            bool packed = false;
            // AddPack starts a chain that adds A, then A again, then B; the second A is skipped as
            // a duplicate, so the calls list holds A and B once each when StartInit's callback
            // fires.
            fw.AddPack<CountingMa>("A").AddMB<CountingMa>("A").AddMB<CountingMa>("B").StartInit(() => packed = true);
            Assert.True(Engine.RunUntil(() => packed, 3));
            Assert.Equal(new[] { "A", "B" }, CountingMa.calls);

            var removed = fw.transform.Find("A").GetComponent<CountingMa>();
            fw.RemoveMB<CountingMa>("A");
            // Unity's overloaded equality reports a destroyed component as null, so this shows
            // RemoveMB destroys the component right away rather than at frame end.
            Assert.True(removed == null);
            // maAll must not keep the removed manager, or a later CheckSystemInit would touch a
            // destroyed object.
            Assert.DoesNotContain(removed, fw.maAll.OfType<CountingMa>());
            fw.AddPLMa();
            // AddPLMa is expected to put an EffectMa component on the effect child object.
            Assert.NotNull(fw.effect.GetComponent<EffectMa>());
            var again = (CountingMa)fw.AddMB<CountingMa>("A");
            // Adding a manager under a removed name must yield a new, active component instead of
            // returning the destroyed one.
            Assert.True(again != null && again.gameObject.activeInHierarchy);
            CountingMa.calls.Clear();
            bool checkedAll = false;
            fw.CheckSystemInit(() => checkedAll = true);
            Assert.True(Engine.RunUntil(() => checkedAll, 3));
            // CheckSystemInit calls Init again on every listed manager; B, which stayed in place,
            // comes before the re-added A.
            Assert.Equal(new[] { "B", "A" }, CountingMa.calls);

            // a manager not ready yet holds up neither the next one's Init nor a second check's full wait
            Engine.Frame();
            CountingMa.late = "Late";
            bool packDone = false, checkDone = false;
            fw.AddPack<CountingMa>("Late").AddMB<CountingMa>("C").StartInit(() => packDone = true);
            // C gets its Init within one second even though Late, listed before it, never reports
            // ready, so one pending manager does not block the next manager's Init.
            Assert.True(Engine.RunUntil(() => CountingMa.calls.Contains("C"), 1));
            fw.CheckSystemInit(() => checkDone = true);
            // Four seconds without either callback shows both the pack and the second check keep
            // waiting for Late rather than finishing on a timeout.
            Engine.RunSeconds(4);
            Assert.False(packDone || checkDone);
            CountingMa.late = null;
            // Clearing late lets Late report ready, and both callbacks must then arrive within two
            // seconds.
            Assert.True(Engine.RunUntil(() => packDone && checkDone, 2));
        }

        [Fact]
        public void F2_SingletonsAreOneInstanceEachAndOutliveSceneLoads()
        {
            // Boot returns GameInit.Game, which is expected to be the very same object as the
            // framework singleton.
            var game = Boot();
            Assert.Same(game, SingletonMono<GameFrameWorkMa>.I);
            var first = SingletonMono<PermissionSDK>.I;
            // A second PermissionSDK must not take over the singleton while the first one still
            // exists.
            var second = new GameObject("PermissionSDK2").AddComponent<PermissionSDK>();
            Assert.Same(first, SingletonMono<PermissionSDK>.I);
            UnityEngine.Object.Destroy(first.gameObject);
            // Unity's Destroy takes effect at the end of the frame, so a frame has to pass before
            // the singleton can move to the second instance.
            Engine.Frame();
            Assert.Same(second, SingletonMono<PermissionSDK>.I);

            // SceneMa.I and Singleton<SceneMa>.I must give the same object, so both ways of
            // reaching it share one instance.
            Assert.Same(SceneMa.I, Singleton<SceneMa>.I);
            var host = CoroutineTool.I;
            // The coroutine host is expected to live on an object named CoroutineProvider.
            Assert.Equal("CoroutineProvider", host.name);
            var timeout = TimeoutMa.I;
            SceneManager.LoadScene("Game");
            Engine.Frame();
            // Unity objects convert to false once destroyed, so this shows the host, the timeout
            // manager and the game object survive loading the Game scene.
            Assert.True(host && timeout && game);
            Assert.Same(host, CoroutineTool.I);
            Assert.Same(timeout, TimeoutMa.I);
        }

        [Fact]
        public void F3_ScreensOpenFromTheirViewOnTheirLayerHideShowAgainAndGo()
        {
            Boot();
            var wait = UIMa.ShowUI<UIWaitCircle>();
            var layer = UIMa.GetUILayer(UILayer.Default);
            // A screen opened by type is parented to the default layer's rect and placed as its
            // last child, so it draws above its siblings on that layer.
            Assert.Same(layer.rt, wait.transform.parent);
            Assert.Same(wait.transform, layer.rt.GetChild(layer.rt.childCount - 1));
            // The screen's own Canvas is expected to carry a sorting order of 1000.
            Assert.Equal(1000, wait.GetComponent<Canvas>().sortingOrder);
            // mCircle must be filled in when the screen is created.
            Assert.NotNull(wait.mCircle);
            Assert.Same(wait, UIMa.GetUI<UIWaitCircle>(EUI.UIWaitCircle));
            // ConsoleView.Show renders the visible screens as text; an open screen appears as a
            // line starting with "==".
            Assert.Contains("== UIWaitCircle", ConsoleView.Show());

            // DisplayUI with false hides the screen without destroying it, so it drops out of the
            // console text while the instance stays cached.
            UIMa.DisplayUI(EUI.UIWaitCircle, false);
            Assert.False(UIMa.IsShowUI(EUI.UIWaitCircle));
            Assert.DoesNotContain("UIWaitCircle", ConsoleView.Show());
            // Showing the screen again by name must return the cached instance rather than build a
            // new one.
            Assert.Same(wait, UIMa.ShowUI("UIWaitCircle"));
            Assert.True(UIMa.IsShowUI(EUI.UIWaitCircle));

            UIMa.DestroyUI(EUI.UIWaitCircle);
            // DestroyUI relies on Unity's deferred Destroy, so a frame must pass before the screen
            // reads as null and the manager stops returning it.
            Engine.Frame();
            Assert.True(wait == null);
            Assert.Null(UIMa.GetUI<UIWaitCircle>());
        }

        [Fact]
        public void F3_UnknownScreensGiveNullAndCloseAllSparesTheIgnoredOne()
        {
            Boot();
            // An id with no screen definition and an unknown name both make ShowUI return null.
            Assert.Null(UIMa.ShowUI(-1));
            Assert.Null(UIMa.ShowUI("NoSuchScreen"));
            // GetUIDefineData returns the definition for an id; its name matches the screen's
            // name.
            Assert.Equal("UIPop", UIMa.GetUIDefineData(EUI.UIPop).name);
            UIMa.ShowUI(EUI.UILogin);
            UIMa.ShowUI(EUI.UIWaitCircle);
            // Refreshing with null data must work on an open screen without throwing.
            UIMa.RefreshUI(EUI.UILogin, null);
            // CloseAllUI hides every screen on the given layer except the one passed to it, so
            // login stays and the wait circle goes.
            UIMa.CloseAllUI(UILayer.Default, EUI.UILogin);
            Assert.True(UIMa.IsShowUI(EUI.UILogin));
            Assert.False(UIMa.IsShowUI(EUI.UIWaitCircle));
            // Unity appends "(Clone)" to the names of instantiated copies, so it is stripped
            // before comparing the one remaining visible screen's name.
            Assert.Equal(new[] { "UILogin" }, ConsoleView.Screens().Select(s => s.name.Replace("(Clone)", "")));
        }

        [Fact]
        public void F4_NameKeyedScreensComeFromResourcesByNameAndClose()
        {
            // UIBasicsMa keeps a static root and path prefix of its own, independent of UIMa, and
            // both must be set before any screen is shown.
            UIBasicsMa.mUIRoot = new GameObject("UIRoot");
            UIBasicsMa.path = "TorroNia/";
            var bar = UIBasicsMa.ShowUI<UILoad>();
            // A screen shown through UIBasicsMa records the name it was loaded by and is parented
            // directly under mUIRoot.
            Assert.Equal("UILoad", bar.uiName);
            Assert.Same(UIBasicsMa.mUIRoot.transform, bar.transform.parent);
            Assert.Same(bar, UIBasicsMa.ShowUI("UILoad"));
            Assert.Same(bar, UIBasicsMa.GetUI<UILoad>());
            // CloseUI returns the screen it closed and only deactivates it; the instance is
            // destroyed later by DestroyUI.
            Assert.Same(bar, UIBasicsMa.CloseUI("UILoad"));
            Assert.False(bar.gameObject.activeSelf);
            UIBasicsMa.DestroyUI<UILoad>("UILoad");
            Engine.Frame();
            // DestroyUI also relies on Unity's deferred Destroy, hence the frame before the null
            // check.
            Assert.True(bar == null);
            Assert.Null(UIBasicsMa.GetUI<UILoad>("UILoad"));
            var log = Log();
            Assert.Null(UIBasicsMa.ShowUI("UINone"));
            // A missing screen returns null and logs a message that includes the prefix joined to
            // the requested name.
            Assert.Contains("没有找到UI: TorroNia/UINone", log.ToString());
        }

        /// <summary>
        /// Static so StaticHandler can register as a delegate without a target object; only F5 uses
        /// it.
        /// </summary>
        static int staticHits;
        static void StaticHandler() => staticHits++;

        [Fact]
        public void F5_EventsReachTheirHandlersUntilUnregisteredOrTheirObjectIsGone()
        {
            Boot();
            UIMa.ShowUI(EUI.UILogin);
            // Boot has wired the login screen to close on the login-complete event, so notifying
            // it hides the screen.
            EventMa.Notify(Data.LoginCompleteArgs.EventId);
            Assert.False(UIMa.IsShowUI(EUI.UILogin));

            var got = new List<string>();
            Action<string, int> two = (s, n) => got.Add(s + n);
            // Handlers are registered per event id and argument types; event 2 takes a string and
            // an int.
            EventMa.Register<string, int>(2, two);
            // Event 3 gets a static handler and then a lambda, and both must run on one notify.
            EventMa.Register(3, StaticHandler);
            EventMa.Register(3, () => got.Add("after static"));
            EventMa.Notify(2, "a", 1);
            EventMa.Notify(3);
            // Unregistering takes the same delegate instance, so the later "b2" notify reaches no
            // handler and got holds only "a1" and "after static".
            EventMa.Unregister<string, int>(2, two);
            EventMa.Notify(2, "b", 2);
            Assert.Equal(new[] { "a1", "after static" }, got);
            Assert.Equal(1, staticHits);

            var wait = UIMa.ShowUI<UIWaitCircle>();
            // A handler whose target is a screen object that is about to be destroyed.
            EventMa.Register(4, wait.InitUI);
            UIMa.ShowUI(EUI.UILogin);
            UIMa.DestroyUI(EUI.UILogin);
            UIMa.DestroyUI(EUI.UIWaitCircle);
            // The frame lets the deferred destroys finish, so both the login screen and the wait
            // circle are gone before the notifies.
            Engine.Frame();
            var log = Log();
            EventMa.Notify(Data.LoginCompleteArgs.EventId);
            EventMa.Notify(4);
            // Notifying events whose handlers' objects are gone must log the asserted null-target
            // message and must not throw.
            Assert.Contains("gateList[i].Target == null", log.ToString());
            Assert.DoesNotContain("Exception", log.ToString());
        }

        /// <summary>
        /// A coroutine that logs, waits 0.2 s, then runs Inner as a nested enumerator, so the log
        /// shows whether the host steps through nested enumerators.
        /// </summary>
        static IEnumerator Steps(List<string> log)
        {
            log.Add("steps");
            yield return new WaitForSeconds(0.2f);
            yield return Inner(log);
            log.Add("steps done");
        }

        static IEnumerator Inner(List<string> log)
        {
            // Inner waits until end of frame before logging, so "inner" comes after the 0.2 s wait
            // and before "steps done".
            yield return new WaitForEndOfFrame();
            log.Add("inner");
        }

        [Fact]
        public void F6_TheHostRunsDelayedConditionalAndPerFrameCalls()
        {
            var log = new List<string>();
            var host = CoroutineTool.I;
            int frames = 0;
            // Counts host update callbacks to check the per-frame hook.
            host.onUpdate += () => frames++;
            // Fires at 0.5 s, after the others, so "late" is last.
            host.AddWait(() => log.Add("late"), 0.5f);
            // This overload takes a function that returns an enumerator; after 0.1 s the host
            // starts it, giving "steps" at 0.1 s and "inner" and "steps done" near 0.3 s.
            host.AddWait(() => Steps(log), 0.1f);
            bool ready = false;
            // Id 1 waits up to 1 s for ready; ready is set at 0.4 s, so the success action runs
            // and "gave up" never appears.
            host.AddWait(1, () => log.Add("ready"), () => log.Add("gave up"), () => ready, 1f);
            // Id 2's condition never holds, so its give-up action runs when 0.3 s runs out, after
            // "steps done" and before "ready".
            host.AddWait(2, () => log.Add("never"), () => log.Add("timed out"), () => false, 0.3f);
            Engine.RunSeconds(0.4f);
            ready = true;
            Engine.RunSeconds(0.2f);
            Assert.Equal(new[] { "steps", "inner", "steps done", "timed out", "ready", "late" }, log);
            // 0.6 s of simulated time is expected to give 17 to 19 update callbacks.
            Assert.InRange(frames, 17, 19);
        }

        [Fact]
        public void F6_AddOnlyWaitRestartsItsDelayAndATakenIdIsIgnored()
        {
            var host = CoroutineTool.I;
            int fired = 0;
            Action once = () => fired++;
            // AddOnlyWait returns true when the action is not already pending.
            Assert.True(host.AddOnlyWait(once, 0.3f));
            Engine.RunSeconds(0.2f);
            // A second call for the still-pending action returns false, yet restarts its delay
            // from 0.2 s, so it fires at 0.5 s rather than 0.3 s: at 0.4 s nothing has fired, at
            // 0.6 s it has fired once.
            Assert.False(host.AddOnlyWait(once, 0.3f));
            Engine.RunSeconds(0.2f);
            Assert.Equal(0, fired);
            Engine.RunSeconds(0.2f);
            Assert.Equal(1, fired);

            var log = new List<string>();
            // The success action is null, so only the give-up action can run when the never-true
            // condition times out.
            host.AddWait(5, null, () => log.Add("first"), () => false, 0.2f);
            Engine.Frame();
            // Id 5 is still waiting, so this second request with the same id is ignored and
            // "second" never appears.
            host.AddWait(5, null, () => log.Add("second"), () => false, 0.2f);
            Engine.RunSeconds(0.4f);
            Assert.Equal(new[] { "first" }, log);
        }

        [Fact]
        public void F7_TimersLocksAndCountersFireOnTime()
        {
            var locks = new GameObject("LockMa").AddComponent<LockMa>();
            int ticks = 0;
            // The repeating lock fires every 0.2 s, but only while isLock is true.
            var repeat = locks.CreateLock(0.2f, s => ticks++);
            Engine.RunSeconds(0.5f);
            // isLock starts false, so 0.5 s passes without a tick.
            Assert.Equal(0, ticks);
            repeat.isLock = true;
            Engine.RunSeconds(0.5f);
            // After isLock is set, 0.5 s covers ticks at 0.2 s and 0.4 s, giving 2.
            Assert.Equal(2, ticks);

            int onceHits = 0;
            var once = new LockMa.OnceState(o => onceHits++);
            once.Invoke(null);
            once.Invoke(null);
            once.Clear();
            once.Invoke(null);
            // OnceState runs its action only once until Clear, so three invokes around one Clear
            // give 2 hits.
            Assert.Equal(2, onceHits);
            var gate = new LockMa.OnceBoolState();
            Assert.False(gate.IsPass());
            gate.UnLock();
            // OnceBoolState refuses until UnLock and then passes exactly once.
            Assert.Equal(new[] { true, false }, new[] { gate.IsPass(), gate.IsPass() });

            // The first IsLock for a key starts its lock and returns false; a second call inside
            // the window returns true.
            Assert.False(TimeoutMa.I.IsLock("tap"));
            Assert.True(TimeoutMa.I.IsLock("tap"));
            Engine.RunSeconds(0.6f);
            // After 0.6 s the key is free again, so its lock window is shorter than that.
            Assert.False(TimeoutMa.I.IsLock("tap"));

            int done = 0;
            var counter = new FloatTimeCounter(0.2f, () => done++);
            // Before Launch the counter has not reached its end.
            Assert.False(counter.IsReachSus());
            counter.Launch();
            Assert.True(Engine.RunUntil(() => counter.IsReachSus(), 1));
            Assert.Equal(FloatTimeCounter.CounterState.Complete, counter.state);
            Assert.False(counter.isActive);
            // Reclock and then Finish run the callback a second time, giving done == 2.
            counter.Reclock();
            counter.Finish();
            Assert.Equal(2, done);
            counter.Reclock();
            // Invalid after a reclock leaves the counter unfinished, so IsReachSus is false.
            counter.Invalid();
            Assert.False(counter.IsReachSus());
        }

        /// <summary>
        /// A pooled component that counts how often the pool hands it out and takes it back.
        /// </summary>
        public class PoolItem : MonoBehaviour, IPoolObjectBase
        {
            public string PoolName { get; set; }
            public int taken, putBack;
            public void PoolInitObject() => taken++;
            public void PoolUnInitObject() => putBack++;
        }

        [Fact]
        public void F8_PoolsPrepareSpawnAndTakeBackTheirObjects()
        {
            ResourcesMa.loadType = ELoadType.Editor;
            var prefab = ResourcesMa.Load<GameObject>("SollalorAsset/Prefab/UI/UIPop");
            var pools = new GameObject("PoolMonoMa");
            // The pool object stays inactive until its prepare list is filled, so the manager sees
            // the entry when it wakes and builds two copies in advance.
            pools.SetActive(false);
            pools.AddComponent<PoolMonoMa>().prepare.Add(new PoolMonoMa.PoolDic { go = prefab, createPreCount = 2 });
            pools.SetActive(true);
            Assert.Same(prefab, PoolMa.GetPrefab("UIPop"));
            Assert.Equal(2, PoolMa.HasCount("UIPop"));
            // Spawning takes one prepared copy; its name carries no "(Clone)" suffix, and the
            // count drops from 2 to 1.
            var pop = PoolMa.SpawnObj("UIPop");
            Assert.Equal("UIPop", pop.name);
            Assert.NotNull(pop.GetComponent<UIPop>());
            Assert.Equal(1, PoolMa.HasCount("UIPop"));
            PoolMa.RecycleObj("UIPop", pop);
            // Recycling the same object twice stores it once, so the count goes back to 2, not 3.
            PoolMa.RecycleObj("UIPop", pop);
            Assert.False(pop.activeSelf);
            Assert.Equal(2, PoolMa.HasCount("UIPop"));
            // The recycled object is handed out again before any other copy.
            Assert.Same(pop, PoolMa.SpawnObj("UIPop"));

            var item = new GameObject("Item").AddComponent<PoolItem>();
            // Recycling into a pool name with no prefab creates that pool and stores the item.
            PoolMa.RecycleObj("Items", item);
            Assert.Same(item, PoolMa.SpawnObj<PoolItem>("Items"));
            // The Items pool is empty now, so the next spawn makes a new copy named after the
            // stored item.
            var made = PoolMa.SpawnObj<PoolItem>("Items");
            Assert.NotSame(item, made);
            Assert.Equal("Item", made.name);
            // The original item was taken back once and handed out once.
            Assert.Equal((1, 1), (item.taken, item.putBack));
            PoolMa.RecycleObj("Items", made);
            PoolMa.RecycleObj("Items", item);
            PoolMa.Clear();
            Engine.Frame();
            // After Clear and a frame the new copy is destroyed while the original item still
            // exists.
            Assert.True(made == null && item != null);
            Assert.NotNull(PoolMa.SpawnObj<PoolItem>("Items"));
            Assert.Equal(0, PoolMa.HasCount("UIPop"));
            // A pool name that was never filled and has no prefab yields null.
            Assert.Null(PoolMa.SpawnObj<Transform>("NoPool"));
        }

        /// <summary>
        /// All audio sources live as children of the AudioParent object that AudioMa.Init creates.
        /// </summary>
        static AudioSource[] Sources() => GameObject.Find("AudioParent").GetComponentsInChildren<AudioSource>();

        [Fact]
        public void F9_AudioPlaysFromItsPoolOfSourcesAndStops()
        {
            AudioMa.Init(null);
            AudioMa.AddAudioConfig(AudioSerObj.I);
            // Init with no preload list builds a pool of 15 sources.
            Assert.Equal(15, Sources().Length);
            var click = AudioClip.Create("SFX_click", 44100, 1, 44100, false);
            AudioMa.Play(click);
            // Exactly one source must be playing, the one that got the clip.
            var playing = Sources().Single(a => a.isPlaying);
            Assert.Same(click, playing.clip);
            AudioMa.StopAudio(EAudioType.SFX);
            Assert.False(playing.isPlaying);

            // GlobalVolume goes through the mixer, so one is assigned before reading the volume
            // back to three decimals.
            AudioMa.audioMixer = new UnityEngine.Audio.AudioMixer();
            AudioMa.GlobalVolume = 0.5f;
            Assert.Equal(0.5f, AudioMa.GlobalVolume, 3);
            AudioMa.IsAudio = false;
            // Init again with audio off must not turn it back on; Play then does nothing, even
            // after a frame.
            AudioMa.Init(null);
            AudioMa.Play(click);
            Engine.Frame();
            Assert.DoesNotContain(Sources(), a => a.isPlaying);
            Assert.False(AudioMa.IsAudio);
        }

        [Fact]
        public void F9_PreloadedDelayedAndMutedClipsKeepTheirSources()
        {
            ResourcesMa.loadType = ELoadType.Resource;
            // The clip is preloaded while loading from Resources; switching to bundle mode
            // afterwards shows PlayAudio uses the preloaded clip instead of loading it again.
            AudioMa.Init(new List<string> { "TorroNia/SFX_click" });
            ResourcesMa.loadType = ELoadType.AB;
            AudioMa.PlayAudio("TorroNia/SFX_click");
            Assert.Equal("SFX_click", Sources().Single(a => a.isPlaying).clip.name);
            // StopAudio matches the clip even when the path comes with a .wav extension.
            AudioMa.StopAudio("TorroNia/SFX_click.wav");
            Assert.DoesNotContain(Sources(), a => a.isPlaying);

            // The config gives BGM_a a 0.2 s delay and names a clip in mutexAudioPlay; after 0.3 s
            // both BGM_a and SFX_b are expected to play.
            AudioMa.AddAudioConfig(new AudioConfig { fileName = "BGM_a", delay = 0.2f, mutexAudioPlay = "SFX_click" });
            AudioMa.Play(AudioClip.Create("BGM_a", 44100, 1, 44100, false));
            AudioMa.Play(AudioClip.Create("SFX_b", 44100, 1, 44100, false));
            Engine.RunSeconds(0.3f);
            Assert.Equal(new[] { "BGM_a", "SFX_b" }, Sources().Where(a => a.isPlaying).Select(a => a.clip.name).OrderBy(n => n));

            // a looped request that finds no clip frees its source; a 2D play after a 3D one is 2D
            AudioMa.mCacheCount = 1;
            AudioMa.Init(null);
            // A looped request for a clip that does not exist must give the only source back, or
            // the plays below would find none.
            AudioMa.PlayAudio("TorroNia/None", true);
            AudioMa.is3DAudio = true;
            var click = AudioClip.Create("SFX_click", 44100, 1, 44100, false);
            AudioMa.Play(click);
            AudioMa.is3DAudio = false;
            // Each created clip is 44100 samples at 44100 Hz, so it lasts one second; waiting 1.1
            // s lets it finish before the source is reused.
            Engine.RunSeconds(1.1f);
            AudioMa.Play(click);
            // The 2D play on the source the 3D play used must reset spatialBlend to 0.
            Assert.Equal(0f, Sources().Single().spatialBlend);
            // RecoverAudio brings back the stopped loop, not the finished one-shot, and nothing while audio is off
            Engine.RunSeconds(1.1f);
            AudioMa.Play(AudioClip.Create("BGM_loop", 44100, 1, 44100, false), true);
            AudioMa.StopAudio();
            // RecoverAudio restarts the looped clip that StopAudio stopped.
            AudioMa.RecoverAudio();
            Assert.Equal(new[] { "BGM_loop" }, Sources().Where(a => a.isPlaying).Select(a => a.clip.name));
            AudioMa.StopAudio();
            AudioMa.IsAudio = false;
            // With audio turned off, RecoverAudio restarts nothing.
            AudioMa.RecoverAudio();
            Assert.DoesNotContain(Sources(), a => a.isPlaying);
        }

        [Fact]
        public void F10_AssetsLoadInEveryModeAndBundlesComeAndGo()
        {
            const string pop = "SollalorAsset/Prefab/UI/UIPop";
            // Both the direct and the test bundle paths point at the same bundle folder under
            // streamingAssets.
            ResourcesMa.ABIndirectPath = ResourcesMa.TestABPath = Application.streamingAssetsPath + "/AB/";
            ResourcesMa.loadType = ELoadType.AB;
            Assert.NotNull(ResourcesMa.LoadAB("ui"));
            int calls = 0;
            // With the instantiate flag, Load returns a copy and calls the callback once.
            var copy = ResourcesMa.Load<GameObject>(pop, true, g => calls++);
            Assert.NotNull(copy.GetComponent<UIPop>());
            Assert.Equal(1, calls);
            // Without the flag, repeated loads return the same cached asset.
            Assert.Same(ResourcesMa.Load<GameObject>(pop), ResourcesMa.Load<GameObject>(pop));
            ResourcesMa.DeleteMemoryAB("ui");
            // Once the bundle is unloaded from memory, assets in it no longer load.
            Assert.Null(ResourcesMa.Load<GameObject>(pop));
            // LoadAB can also load one named asset from the bundle by its full project path.
            Assert.NotNull(ResourcesMa.LoadAB("ui", "Assets/" + pop + ".prefab"));
            Assert.NotNull(ResourcesMa.LoadAB("ui", "Assets/SollalorAsset/Prefab/UI/UILogin.prefab"));
            ResourcesMa.DeleteMemoryAB("ui");

            ResourcesMa.loadType = ELoadType.TestAB;
            Assert.NotNull(ResourcesMa.LoadAB("ui"));
            Assert.NotNull(ResourcesMa.Load<GameObject>(pop));
            ResourcesMa.DeleteMemoryAB("ui");

            ResourcesMa.loadType = ELoadType.Editor;
            Assert.NotNull(ResourcesMa.Load<GameObject>(pop));
            bool noAtlas = false;
            // A missing atlas calls the callback with null before LoadSpriteAsync returns, so the
            // flag is already set at the assert.
            ResourcesMa.LoadSpriteAsync<Sprite>("NoAtlas", "a", s => noAtlas = s == null);
            Assert.True(noAtlas);
            ResourcesMa.loadType = ELoadType.Resource;
            Assert.NotNull(ResourcesMa.Load<GameObject>("Game/UI/UILaunch"));
            Assert.NotNull(RLoadMa.LoadInstance<GameObject>("Game/UI/UILaunch"));
            // Suffix appends the file extension for the asset type: ".png" for Sprite.
            Assert.Equal("a/b.png", RLoadMa.Suffix<Sprite>("a/b"));
            ResourcesMa.isResourcesAsync = true;
            GameObject later = null;
            // In async Resources mode Load returns null at once and hands the object to the
            // callback a few frames later.
            Assert.Null(ResourcesMa.Load<GameObject>("Game/UI/UILaunch", g => later = g));
            Assert.True(Engine.RunUntil(() => later != null, 1));

            bool loaded = false;
            EventMa.Register(ABLoadCompleteArgs.EventId, () => loaded = true);
            ResourcesMa.loadType = ELoadType.AB;
            // GameConfig.LoadAB loads the named bundles and raises ABLoadCompleteArgs when done,
            // after which their assets load.
            new GameObject("GameConfig").AddComponent<GameConfig>().LoadAB(new[] { "ui" });
            Assert.True(Engine.RunUntil(() => loaded, 3));
            Assert.NotNull(ResourcesMa.Load<GameObject>(pop));
        }

        [Fact]
        public void F11_ASceneLoadSendsItsEventsAndTheLoadingBarFollowsIt()
        {
            var events = new List<string>();
            EventMa.Register<string>(StartLoadSceneArgs.EventId, s => events.Add("start " + s));
            EventMa.Register<EndLoadEndSceneArgs>(EndLoadEndSceneArgs.EventId, a => events.Add("end " + a.scene));
            UIBasicsMa.mUIRoot = new GameObject("UIRoot");
            // The root holding the loading bar is kept across scene loads so the bar can follow
            // the load.
            UnityEngine.Object.DontDestroyOnLoad(UIBasicsMa.mUIRoot);
            UIBasicsMa.path = "TorroNia/";
            var bar = UIBasicsMa.ShowUI<UILoad>();
            SceneMa.I.LoadScene("Game");
            // A load raises a start event and an end event, both carrying the scene name.
            Assert.True(Engine.RunUntil(() => events.Count == 2, 1));
            Assert.Equal(new[] { "start Game", "end Game" }, events);
            Assert.True(SceneMa.HasScene("Game"));
            Engine.RunSeconds(2);
            // Two seconds after the load the bar is expected to show between 5% and 20%.
            Assert.InRange(bar.mFill.fillAmount, 0.05f, 0.2f);
            Assert.True(Engine.RunUntil(() => !bar.gameObject.activeSelf, 4));
            // The bar hides within four more seconds and ends at full fill.
            Assert.Equal(1f, bar.mFill.fillAmount);

            SceneMa.I.LoadScene("Game");
            // Loading the same scene again raises both events again within one frame.
            Engine.Frame();
            Assert.Equal(new[] { "start Game", "end Game", "start Game", "end Game" }, events);
        }

        [Fact]
        public void F12_AnEffectIsPlacedOnItsLayerAndSortingLayer()
        {
            ResourcesMa.loadType = ELoadType.Editor;
            var fx = EffectMa.PlayEffect("TorroNia/Spark", new Vector3(1, 2, 3));
            Assert.Equal(new Vector3(1, 2, 3), fx.transform.position);
            // The effect goes onto the Effect layer and its sprite onto the Effect sorting layer
            // with order 0.
            Assert.Equal(LayerMask.NameToLayer("Effect"), fx.layer);
            var sprite = fx.GetComponent<SpriteRenderer>();
            Assert.Equal((SortingLayer.NameToID("Effect"), 0), (sprite.sortingLayerID, sprite.sortingOrder));
            var holder = new GameObject("Holder");
            holder.transform.position = new Vector3(5, 0, 0);
            var bound = EffectMa.PlayEffect("TorroNia/Spark", holder.transform);
            Assert.Same(holder.transform, bound.transform.parent);
            // Given a transform, the effect is parented to it and placed at its position.
            Assert.Equal(new Vector3(5, 0, 0), bound.transform.position);
        }

        /// <summary>
        /// A system whose Init marks itself ready, so the entity's completion can be checked
        /// through it.
        /// </summary>
        public class HealthSystem : USystem
        {
            public override void Init() => IsInit = true;
        }

        [Fact]
        public void F13_AnEntityWaitsForTheWorldThenInitsItsSystems()
        {
            var hero = new GameObject("Hero");
            // Hero stays inactive while the system child and entity component are added, so the
            // entity sees its systems when it wakes.
            hero.SetActive(false);
            var move = new GameObject("Move").AddComponent<USystemMono>();
            move.transform.SetParent(hero.transform);
            var mono = hero.AddComponent<UEntityMono>();
            hero.SetActive(true);
            mono.PrepareSystem();
            Engine.RunSeconds(0.2f);
            // Until the world's Init runs the entity stays uninitialised, even after 0.2 s.
            Assert.False(mono.curEntity.isInit);
            UWorld.active.Init();
            Assert.True(Engine.RunUntil(() => mono.curEntity.isInit, 1));
            Assert.Same(mono.curEntity, move.entity);
            // The entity is handed to its system, to the UEntityDelivery put on the root and to
            // world lookups by system type.
            Assert.Same(mono.curEntity, hero.GetComponent<UEntityDelivery>().entity);
            Assert.Same(mono.curEntity, UWorld.active.GetEntityWithSys<USystemMono>());

            // Template 1 lists the component and system types CreateEntity(1) builds.
            UWorld.active.templateEntity.Add(new TemplateEntity { id = 1, uComponent = new List<Type> { typeof(UComHP) }, system = new List<Type> { typeof(HealthSystem) } });
            var ue = UWorld.active.CreateEntity(1);
            UEntity done = null;
            ue.onComplete += e => done = e;
            ue.SetRoot(new GameObject("Spawned"));
            // SetRoot gives the entity its object before PrepareInit, and onComplete reports the
            // entity once its systems are ready.
            ue.PrepareInit();
            Assert.True(Engine.RunUntil(() => done == ue, 1));
            Assert.True(ue.GetUSystem<HealthSystem>().IsInit);
            Assert.Same(ue, UWorld.active.GetEntityWithCom<UComHP>());
            Assert.Same(ue, ue.GetComponent<UComHP>().entity);

            UWorld.active.AddUCom(new UComHP { hp = 3 });
            Assert.Equal(3, UWorld.active.GetUCom<UComHP>().hp);
            // A second GetUCom returns a component with hp 0, so the added component with hp 3 is
            // returned only once.
            Assert.Equal(0, UWorld.active.GetUCom<UComHP>().hp);
            UWorld.active.RemoveEn(ue);
            // Removing the entity also removes it from lookups by component type.
            Assert.Null(UWorld.active.GetEntityWithCom<UComHP>());
        }

        [Fact]
        public void F14_KeysAndButtonsReachOnlyTheActiveGroup()
        {
            // Without a KeyInputMa no key reads as pressed.
            Assert.False(PersonInput.GetKey(KeyCode.Space));
            var keys = new GameObject("KeyInputMa").AddComponent<KeyInputMa>();
            Input.SetKey(KeyCode.Space, true);
            Engine.Frame();
            // Keys go to PersonInput by default, and a key down shows on the frame after it is
            // pressed.
            Assert.True(PersonInput.GetKeyDown(KeyCode.Space));
            Assert.False(MenuInput.GetKeyDown(KeyCode.Space));
            // SetMenuKey moves input to the menu group, so PersonInput stops seeing the held
            // Space.
            keys.SetMenuKey();
            Assert.True(MenuInput.GetKey(KeyCode.Space));
            Assert.False(PersonInput.GetKey(KeyCode.Space));
            Input.SetMouse(Vector2.zero, true);
            Engine.Frame();
            Assert.True(MenuInput.GetMouseButtonDown(0));
            Assert.False(PersonInput.GetMouseButton(0));
            Input.SetKey(KeyCode.Space, false);
            Engine.Frame();
            // Releasing Space reaches the menu group as a key-up on the next frame.
            Assert.True(MenuInput.GetKeyUp(KeyCode.Space));
        }

        [Fact]
        public void F15_PopupTextShowsOverTheScreensThenRisesAway()
        {
            Boot();
            UIPopTool.ShowPop("已保存");
            UIPopTool.ShowBulletPop("再试一次");
            // Both pop styles appear in the console text above the open screens.
            var screen = ConsoleView.Show();
            Assert.Contains("== POP \"已保存\"", screen);
            Assert.Contains("== POP \"再试一次\"", screen);
            var pop = ConsoleView.Find("POP");
            var y = pop.transform.position.y;
            Engine.RunSeconds(1);
            // After one second the pop has risen above its start height.
            Assert.True(pop.transform.position.y > y);
            Engine.RunSeconds(1);
            // By two seconds the pop has gone from the screen.
            Assert.DoesNotContain("POP", ConsoleView.Show());
        }

        [Fact]
        public void F15_UIHelpersFillListsAnimateNumbersAndTakeTouches()
        {
            var list = new GameObject("List");
            new GameObject("Row", typeof(Text)).transform.SetParent(list.transform);
            // RefreshChild copies the one template row up to three rows and calls back with each
            // row and its index.
            UGUITool.RefreshChild(3, list.transform, (go, i) => go.GetComponent<Text>().text = "row" + i);
            Assert.Equal(new[] { "row0", "row1", "row2" }, list.GetComponentsInChildren<Text>().Select(t => t.text));
            UGUITool.RefreshChild(1, list.transform, (go, i) => { });
            // Shrinking to one row leaves only the first row active and does not call back for the
            // rows it hides.
            Assert.Equal(new[] { "row0" }, list.GetComponentsInChildren<Text>().Select(t => t.text));
            list.SetActive(false);
            // A count of 0 hides the template row too, and the null callback is not called.
            UGUITool.RefreshChild(0, list.transform, null);
            Assert.False(list.transform.GetChild(0).gameObject.activeSelf);

            var roll = new GameObject("Roll", typeof(RectTransform));
            new GameObject("Line", typeof(RectTransform)).transform.SetParent(roll.transform);
            roll.AddComponent<TextRoll>().dir = TextRoll.Direction.Up;
            Engine.Frame();
            // With direction Up, the child's anchored y is above 0 after one frame.
            Assert.True(((RectTransform)roll.transform.GetChild(0)).anchoredPosition.y > 0);

            var score = new GameObject("Score").AddComponent<Text>();
            UGUITool.DoAnimationNum(score, 0, 100);
            Engine.RunSeconds(0.2f);
            // 0.2 s into the count from 0 to 100 the text shows a value strictly between them.
            Assert.InRange(int.Parse(score.text), 1, 99);
            Engine.RunSeconds(0.3f);
            Assert.Equal("100", score.text);
            CoroutineTool.I.StartCoroutine(UGUITool.AnimationNum(score, 100, 40, 0.1f));
            Engine.RunSeconds(0.5f);
            // AnimationNum counts down from 100 to 40 over 0.1 s and stops on 40.
            Assert.Equal("40", score.text);

            var down = new GameObject("Down").AddComponent<Dropdown>();
            down.options = new[] { "a", "b", "c" }.Select(t => new Dropdown.OptionData { text = t }).ToList();
            // SelectText selects the option with that text: "c" is index 2.
            down.SelectText("c");
            Assert.Equal(2, down.value);

            var button = new GameObject("Button", typeof(Image));
            var touch = UIEventListener.Get(button);
            // Get returns the existing listener when the object already has one.
            Assert.Same(touch, UIEventListener.Get(button));
            var got = new List<string>();
            touch.onDoublePress.AddListener(() => got.Add("double"));
            touch.onLongPress.AddListener(() => got.Add("long"));
            touch.OnClick = (go, e) => got.Add("click");
            ConsoleView.Click(button);
            Engine.Frame();
            // Two clicks one frame apart record two clicks and then a double press.
            ConsoleView.Click(button);
            Engine.RunSeconds(1);
            touch.OnPointerDown(null);
            Engine.RunSeconds(0.5f);
            // A press held for 0.5 s counts as a long press.
            touch.OnPointerUp(null);
            Assert.Equal(new[] { "click", "click", "double", "long" }, got);
        }

        [Fact]
        public void F15_RowsAreSpacedAndSizedByTheirChildren()
        {
            var row = new GameObject("Row", typeof(RectTransform));
            for (int i = 0; i < 3; i++)
            {
                var cell = new GameObject("Cell" + i, typeof(RectTransform));
                ((RectTransform)cell.transform).sizeDelta = new Vector2(100, 40);
                cell.transform.SetParent(row.transform);
            }
            var sort = row.AddComponent<UGUISortChild>();
            sort.space = 10;
            // Each 100-wide cell is placed after the previous one plus 10 spacing: x = 0, 110,
            // 220.
            sort.Sort();
            Assert.Equal(new[] { 0f, 110f, 220f }, row.transform.Cast<Transform>().Select(c => ((RectTransform)c).anchoredPosition.x));
            var size = row.AddComponent<CalRectTranformSize>();
            size.isSizeWidth = size.isSizeHeight = true;
            // Sizes add up the children without spacing: width 3 × 100 = 300 and height 3 × 40 =
            // 120.
            size.CalSize();
            Assert.Equal(new Vector2(300, 120), ((RectTransform)row.transform).sizeDelta);

            var shade = row.AddComponent<TorroNia.Gradient>();
            var mesh = new VertexHelper();
            mesh.AddUIVertexTriangleStream(new[] { 100f, 50f, 0f }.Select(x => new UIVertex { position = new Vector3(x, 0) }).ToList());
            // Red goes from 255 at the smallest x to 0 at the largest, with x 50 giving 127 (255 ×
            // 0.5 = 127.5, truncated).
            shade.ModifyMesh(mesh);
            var shaded = new List<UIVertex>();
            mesh.GetUIVertexStream(shaded);
            Assert.Equal(new byte[] { 0, 127, 255 }, shaded.Select(v => v.color.r));
            var off = row.AddComponent<GradientTopToBottom>();
            off.enabled = false;
            mesh = new VertexHelper();
            mesh.AddUIVertexTriangleStream(new[] { 100f, 50f, 0f }.Select(y => new UIVertex { position = new Vector3(0, y), color = Color.white }).ToList());
            // A disabled gradient leaves the mesh as it is, so every vertex keeps green 255.
            off.ModifyMesh(mesh);
            mesh.GetUIVertexStream(shaded);
            Assert.All(shaded, v => Assert.Equal(255, v.color.g));
        }

        [Fact]
        public void F16_TheLogHookKeepsLogsAndReportsEachErrorOnce()
        {
            var server = new ServerStub.Server();
            // A local server stands in for the log endpoint, and WebRedirect sends the log
            // requests to it.
            server.Start(0);
            UnityEngine.Networking.WebRedirect.server = server.Url;
            try
            {
                PLDebug.isOpen = true;
                PLDebug.recordError = PLDebug.recordWarning = true;
                PLDebug.url = "http://log.example/errors";
                UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
                PLDebug.Log("hello");
                PLDebug.LogWarning("careful");
                PLDebug.LogError("boom");
                PLDebug.LogError("boom");
                Debug.LogException(new InvalidOperationException("crash"));
                // Plain logs are not kept; the warning, both errors and the exception are, in that
                // order.
                Assert.Equal(4, PLDebug.mLogList.Count);
                Assert.Equal("careful", PLDebug.mLogList[0]);
                Assert.StartsWith("boom", PLDebug.mLogList[2]);
                Assert.Contains("crash", PLDebug.mLogList[3]);
                // Only two reports reach /errors, one for "boom" and one for "crash", so a
                // repeated error is reported once.
                Assert.True(Engine.RunUntil(() => server.Requests.Count(r => r.Path == "/errors") == 2, 5));
                Engine.RunSeconds(0.5f);
                // Half a second more adds no report.
                Assert.Equal(2, server.Requests.Count(r => r.Path == "/errors"));
            }
            finally
            {
                // The server is stopped even when an assert fails, so later facts do not find it
                // still bound.
                server.Stop();
            }
        }

        /// <summary>
        /// Collects every printed line so the output of RefPrint can be checked by index.
        /// </summary>
        class Lines : PrintLog
        {
            public readonly List<string> all = new List<string>();
            public void WriteLine(string text) => all.Add(text);
        }

        [Fact]
        public void F16_TheRuntimeConsoleSetsReadsAndCallsMembersAndPrintsObjects()
        {
            var speed = new GameObject("Speed").AddComponent<GameSpeedMB>();
            // RunCode runs one statement against the object: an assignment to a field, then a
            // method call that applies it to Time.timeScale.
            MinCSRef.RunCode(speed.gameObject, "speed = 2");
            MinCSRef.RunCode(speed.gameObject, "ApplySpeed()");
            Assert.Equal(2f, Time.timeScale);
            var log = Log();
            // A bare field name prints the field's value to the log.
            MinCSRef.RunCode(speed.gameObject, "speed");
            Assert.Contains("字段:2", log.ToString());
            MinCSRef.RunCode(speed.gameObject, "speed.x = 1");
            // A member access into a float and an assignment to a member the component lacks must
            // both fail without logging the asserted text.
            MinCSRef.RunCode(speed.gameObject, "position = 1");
            Assert.DoesNotContain("设置成功", log.ToString());
            // A leading object name addresses the object called Speed directly.
            MinCSRef.RunCode(speed.gameObject, "Speed.speed = 3");
            MinCSRef.RunCode(speed.gameObject, "Speed.speed");
            Assert.Contains("字段:3", log.ToString());

            var id = PLGUITools.AddUI(GUIType.Label, "hp");
            // GetId gives the next id without adding a control.
            var next = PLGUITools.GetId();
            PLGUITools.ShowUI(next, 7);
            Assert.Equal("hp", PLGUITools.GetParameter(id));
            // Passing true returns the stored parameter and clears it, so the next read gives
            // null.
            Assert.Equal(7, PLGUITools.GetParameter(next, true));
            Assert.Null(PLGUITools.GetParameter(next));
            new GameObject("GUI").AddComponent<PLGUITools>();
            var press = PLGUITools.AddUI(GUIType.Button, "go");
            var field = PLGUITools.AddUI(GUIType.TextField, "abc");
            // Once the component exists, two frames draw the controls: the unpressed button reads
            // false and the text field keeps its text.
            Engine.Run(2);
            Assert.Equal(false, PLGUITools.GetParameter(press));
            Assert.Equal("abc", PLGUITools.GetParameter(field));
            Assert.DoesNotContain("InvalidCast", log.ToString());

            var lines = new Lines();
            RefPrint.PrintTool = lines;
            var report = new DebugDataEx { context = "boom", devices = "phone" };
            RefPrint.PrintClassInfo(report);
            // Each field is printed as its type, name and value separated by tabs.
            Assert.Contains("String\tcontext\tboom", lines.all[0]);
            RefPrint.PrintClassInfo(new Data.UserLevelPack { result = new Data.UserLevelJson { user_id = "u7" } }, "UserLevelJson.String");
            // A path of type and field type prints only the matching nested value, "u7".
            Assert.Equal("u7", lines.all[1].Trim());
            RefPrint.PrintClassInfo(new Data.UserInfo());
            // A null array prints an empty value after its tab.
            Assert.Contains("String[]\timgs\t\n", lines.all[2].Replace("\r", ""));
            RefPrint.PrintClassInfo(new Data.UserLevelPack { result = new Data.UserLevelJson() }, "UserLevelJson.String");
            // A null string under the path prints a blank line.
            Assert.Equal("", lines.all[3].Trim());
        }

        [Fact]
        public void F17_MembersAreReachedByNameAndObjectsCopiedDeep()
        {
            var gate = new LockMa.OnceBoolState();
            // Members are reached by name: the method call unlocks the gate and isActive reads
            // true.
            gate.RefExecuteMethod("UnLock");
            Assert.Equal(true, gate.RefGetFieldVal("isActive"));
            Assert.NotNull(gate.RefSetFieldVal("once", true));
            // Setting once to true by name makes IsPass refuse, even though the gate is unlocked.
            Assert.False(gate.IsPass());
            // An unknown field name returns null.
            Assert.Null(gate.RefSetFieldVal("none", 1));

            var config = new AudioConfig();
            RefTools.SetFieldValue(typeof(AudioConfig).GetField("volume"), config, "0.5");
            RefTools.SetFieldValue(typeof(AudioConfig).GetField("isLoop"), config, "true");
            // Values are converted to the field's type: "0.5" to float, "true" to bool, 12 to
            // "12".
            RefTools.SetFieldValue(typeof(AudioConfig).GetField("fileName"), config, 12);
            Assert.Equal((0.5f, true, "12"), (config.volume, config.isLoop, config.fileName));
            // A string that cannot become the clip field's type throws ArgumentException.
            Assert.Throws<ArgumentException>(() => RefTools.SetFieldValue(typeof(AudioConfig).GetField("clip"), config, "x"));
            Assert.True(RefTools.IsHasAttribute<TorroNia.AutoQuote.AAutoQuote>(typeof(UIWaitCircle)));
            Assert.True(RefTools.IsSubClass<IMa>(typeof(GameInit)));
            Assert.True(RefTools.IsEquality(new Data.UserLevelJson { now_level = 2 }, new Data.UserLevelJson { now_level = 2 }));

            var pack = new Data.UserLevelPack { status = 1, result = new Data.UserLevelJson { now_level = 3 } };
            var copy = RefCloneTool.CloneClass<Data.UserLevelPack>(pack);
            // The nested object is copied deep, so changing the original afterwards leaves the
            // copy at 3.
            pack.result.now_level = 9;
            Assert.Equal((1, 3), (copy.status, copy.result.now_level));
            var user = new Data.UserInfo { imgs = new[] { "a" } };
            // Array contents are copied: the clone's imgs match the original's.
            Assert.Equal(user.imgs, RefCloneTool.CloneClass<Data.UserInfo>(user).imgs);

            // Lines are key:value pairs; keys match fields regardless of case, and an unknown key
            // is skipped.
            var setting = RefLineToObjectTool.AnalyzeTxt<Data.UserLevelJson>("user_id:u1\nNow_Level:4\nother:x");
            Assert.Equal(("u1", 4), (setting.user_id, setting.now_level));
            var file = Path.Combine(Application.persistentDataPath, "v", "level.txt");
            // The write creates the missing "v" folder, and the text reads back to the same value.
            RefLineToObjectTool.WriteAnalyzeTxt(file, setting);
            Assert.Equal(4, RefLineToObjectTool.AnalyzeTxt<Data.UserLevelJson>(File.ReadAllText(file)).now_level);
            var bare = Guid.NewGuid() + ".txt";
            // A bare file name is accepted as well.
            RefLineToObjectTool.WriteAnalyzeTxt(bare, new Data.UserLevelJson { now_level = 6 });
            Assert.Equal(6, RefLineToObjectTool.AnalyzeTxt<Data.UserLevelJson>(File.ReadAllText(bare)).now_level);
            File.Delete(bare);
            Assert.Same(typeof(UIWaitCircle), AssemblyTool.SearchType("UIWaitCircle"));
            // SearchType finds a type by its short name and returns null when there is none.
            Assert.Null(AssemblyTool.SearchType("NoSuchType"));
        }

        [Fact]
        public void F18_StringDateRandomRegexFileAndJsonToolsGiveTheirValues()
        {
            // SubstringEnd keeps the part after the last "/", SubstringStart keeps everything up
            // to and including it, and SubstringMaxLen keeps two characters and appends "..".
            Assert.Equal(("c", "a/b/", "ab.."), (StringTool.SubstringEnd("a/b/c", "/"), StringTool.SubstringStart("a/b/c", "/"), StringTool.SubstringMaxLen("abcd", 2)));
            // Each CJK character counts as two: "ab" gives 2 and the two others give 4, 6 in all.
            Assert.Equal(6, StringTool.CheckChatWordLength("ab中文"));
            Assert.Equal("2万", StringTool.FormatCopper(25999));
            // 3725 s is 1 h 2 min 5 s; 90060 s is 86400 + 3600 + 60.
            Assert.Equal("01:02:05", DateTool.FormatSecond(3725));
            Assert.Equal("1天1时1分", DateTool.SecondToDay(90060));
            Assert.InRange(DateTool.GetCurUnixTime() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 2);
            // The argument is in milliseconds and formatted as UTC: 1000 ms is one second past the
            // epoch.
            Assert.Equal("1970-01-01 00:00:01", DateTool.UnixToString(1000));
            Assert.True(RegexTool.IsNumericInteger("123") && !RegexTool.IsNumericInteger("12a"));
            Assert.True(RegexTool.IsVerify(RegexTool.ERegexVerify.Email, "a@b.cn"));

            var drawn = new List<int>();
            // Drawing five distinct values from [0, 5) must return every value once.
            RandomTool.RangeCount(5, 0, 5, drawn, null);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, drawn.OrderBy(x => x));
            // Asking for six distinct values from five must throw.
            Assert.ThrowsAny<Exception>(() => RandomTool.RangeCount(6, 0, 5, new List<int>(), null));
            var parts = new List<float>();
            RandomTool.SegmentCollect(10, 4, parts);
            // Ten split into four parts must still sum to 10.
            Assert.Equal(10f, parts.Sum(), 3);
            var once = new List<int> { 1 };
            CollectionTool.AddOnly(once, 1);
            CollectionTool.AddOnly(once, 2);
            Assert.Equal(new[] { 1, 2 }, once);

            var dir = Path.Combine(Application.persistentDataPath, "io");
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            // The file is written as UTF-16; one line has no colon and one has two.
            File.WriteAllText(Path.Combine(dir, "sub", "conf.txt"), "name: torro\nbad line\nver:1:x", System.Text.Encoding.Unicode);
            Assert.True(IOTool.CopyDirectory(dir, dir + "2", true, "/"));
            var conf = IOTool.AnalyzeTxtToDic(Path.Combine(dir + "2", "sub", "conf.txt"));
            // Values are trimmed, a line without a colon is skipped, and "ver:1:x" keeps only "1".
            Assert.Equal(("torro", "1"), (conf["name"], conf["ver"]));
            Assert.True(IOTool.DeleteAllFile(dir + "2"));
            // DeleteAllFile empties the folder but leaves the folder itself.
            Assert.Empty(Directory.GetFileSystemEntries(dir + "2"));

            JsonMa.SaveObject(new Data.UserLevelJson { now_level = 5 });
            Assert.Equal(5, JsonMa.GetObject<Data.UserLevelJson>().now_level);
            // A type that was never saved loads as a new instance with default fields.
            Assert.Equal(0, JsonMa.GetObject<Data.UserLevelPack>().status);
            Language.Init(new Dictionary<int, string> { { 1, "第{0}级" } });
            // Lang formats the string for an id with its arguments; an unknown id returns the id
            // as text, and id 0 returns an empty string.
            Assert.Equal(("第3级", "2", ""), (Language.Lang(1, 3), Language.Lang(2), Language.Lang(0)));
        }

        [Fact]
        public void F18_PicksNumbersVersionsPathsAndPatternsFollowTheirRules()
        {
            // Weights 0, 1, 1: index 0 has weight 0, so across 200 picks only 1 and 2 appear.
            var picks = Enumerable.Range(0, 200).Select(_ => RandomTool.MachineRandom(new List<int> { 0, 1, 1 })).ToList();
            Assert.Equal(new[] { 1, 2 }, picks.Distinct().OrderBy(x => x));
            // Three numbers from [0, 3) form a permutation of 0, 1, 2.
            Assert.Equal(new[] { 0, 1, 2 }, RandomTool.GetRandomNum(3, 0, 3).OrderBy(x => x));
            Assert.Contains(false, Enumerable.Range(0, 100).Select(_ => RandomTool.RangeHit(2)));

            Assert.Equal(new[] { "一十", "一百零五", "一千零五十", "一十万", "一百二十三万四千五百六十七" },
                new[] { 10, 105, 1050, 100000, 1234567 }.Select(StringTool.NumberToChinese));
            // VersionJudge is true when the first version is not older: "v2.0" beats "1.9.9" with
            // the leading v ignored, and "1.0.1" beats "1.0".
            Assert.False(StringTool.VersionJudge("1.0.9", "2.0.1"));
            Assert.True(StringTool.VersionJudge("v2.0", "1.9.9"));
            Assert.True(StringTool.VersionJudge("1.0.1", "1.0"));
            // Joining "a/" with "/b" gives one separator between the parts.
            Assert.Equal(("a/b/c", "a/b"), (IOTool.CombinePath("a", "b", "c"), IOTool.CombinePath("a/", "/b")));

            Assert.True(RegexTool.IsVerify(RegexTool.ERegexVerify.InternetURL, "http://x.cn/a"));
            Assert.False(RegexTool.IsVerify(RegexTool.ERegexVerify.ChinaIdentity, "1234567890123456"));
            // ChinaIdentity needs 18 digits; 16 are rejected.
            Assert.True(RegexTool.IsVerify(RegexTool.ERegexVerify.ChinaIdentity, "123456789012345678"));
            Assert.False(RegexTool.IsVerify(RegexTool.ERegexVerify.Iphone, "14|12345678"));
            Assert.True(RegexTool.IsVerify(RegexTool.ERegexVerify.Iphone, "14712345678"));
            Assert.True(RegexTool.IsChar("'a'"));
            var numbers = new[] { "", ".", "-", "+", "-1.5", ".5" };
            // A sign or dot on its own or an empty string is not numeric; "-1.5" and ".5" are, and
            // the regex check agrees on each.
            Assert.Equal(new[] { false, false, false, false, true, true }, numbers.Select(StringTool.IsNumeric));
            Assert.Equal(numbers.Select(StringTool.IsNumeric), numbers.Select(RegexTool.IsNumeric));
            // IsVerify needs the whole string to match, so a valid QQ, IP or postal code with
            // extra characters around it fails.
            Assert.Equal(new[] { false, false, false, false, true, true, true },
                new[] { (RegexTool.ERegexVerify.QQ, "abc12345x"), (RegexTool.ERegexVerify.IP, "ip 1.2.3.4!"), (RegexTool.ERegexVerify.ChinaPostalCode, "a100000"), (RegexTool.ERegexVerify.Number, ""),
                    (RegexTool.ERegexVerify.QQ, "12345"), (RegexTool.ERegexVerify.IP, "1.2.3.4"), (RegexTool.ERegexVerify.ChinaPostalCode, "100000") }.Select(x => RegexTool.IsVerify(x.Item1, x.Item2)));
            // SystemTime prints month, day and hour without zero padding.
            Assert.Equal("2021/3/14 9:26:53", new DateTool.SystemTime { vYear = 2021, vMonth = 3, vDay = 14, vHour = 9, vMinute = 26, vSecond = 53 }.ToString());
        }

        [Fact]
        public void F19_MathTransformAndTextureToolsAndAScreenshotToPng()
        {
            // IgnoreYDistance drops y: from (0,0) to (3,4) in x and z is 5.
            Assert.Equal(5f, VectorTool.IgnoreYDistance(new Vector3(0, 5, 0), new Vector3(3, 0, 4)), 4);
            // Path length is 5 from (0,0,0) to (3,4,0) plus 12 to (3,4,12), 17 in all.
            Assert.Equal(17f, VectorTool.CalVectorLen(new List<Vector3> { Vector3.zero, new Vector3(3, 4, 0), new Vector3(3, 4, 12) }), 4);
            var root = new GameObject("Root");
            var arm = new GameObject("Arm");
            arm.transform.SetParent(root.transform);
            var hand = new GameObject("Hand");
            hand.transform.SetParent(arm.transform);
            hand.SetActive(false);
            // Both searches find the inactive grandchild by name.
            Assert.Same(hand.transform, root.transform.FindEnd("Hand"));
            Assert.Same(hand.transform, root.transform.RecursionSearch("Hand"));
            Assert.Empty(hand.transform.GetChildTransforms());
            root.SetAllLayer(9);
            // SetAllLayer sets the active child to 9 but leaves the inactive hand at layer 0.
            Assert.Equal((9, 0), (arm.layer, hand.layer));
            root.transform.RemoveAllChildren();
            Engine.Frame();
            // Children are removed by Unity's deferred Destroy, so a frame passes before
            // childCount reads 0.
            Assert.Equal(0, root.transform.childCount);

            var look = QuaternionTool.LookYAxis(new Vector3(0, 5, 10), Vector3.zero);
            Assert.Equal(1f, Quaternion.Dot(look, look), 4);
            // Layers 11 and 12 as bits: 2048 + 4096 = 6144.
            Assert.Equal(1 << 11 | 1 << 12, DefineLayerMask.ConstructionObstacle);
            var top = new TreeStruct<FrameworkTests> { Value = this };
            var mid = new TreeStruct<FrameworkTests> { Value = this };
            top.AddChild(mid);
            mid.AddChild(new TreeStruct<FrameworkTests> { Value = this });
            // maxIndex is static per tree type; three levels from depth 0 give 2 both there and
            // from CalMaxIndex.
            Assert.Equal((2, 2), (TreeStruct<FrameworkTests>.maxIndex, top.CalMaxIndex()));
            var branch = new TreeStruct<string> { Value = "b" };
            branch.AddChild(new TreeStruct<string> { Value = "c" });
            new TreeStruct<string> { Value = "a" }.AddChild(branch);
            // A two-level branch attached under a new root also gives 2, so the depth is updated
            // when a subtree is attached.
            Assert.Equal(2, TreeStruct<string>.maxIndex);
            var outside = GeometryRandomTool.OutSideCircle2D(1, new Vector2(100, 100));
            // A point outside a unit circle around (100,100) lies between 1 and 2.5 from the
            // centre.
            Assert.InRange(Vector2.Distance(outside, new Vector2(100, 100)), 1f, 2.5f);

            var tex = new Texture2D(4, 2);
            tex.SetPixel(0, 0, Color.red);
            var half = CaptureScreenTool.ScaleTextureBilinear(tex, 0.5f);
            // Scaling 4×2 by half gives 2×1, and the red corner pixel stays red.
            Assert.Equal((2, 1, Color.red), (half.width, half.height, half.GetPixel(0, 0)));
            Assert.Equal(Color.red, TextureTool.TextureToTexture2D(tex).GetPixel(0, 0));
            Texture2D shot = null;
            CoroutineTool.I.StartCoroutine(CaptureScreenTool.CaptureScreenSave(new Rect(0, 0, 64, 32), t => shot = t));
            Assert.True(Engine.RunUntil(() => shot != null, 1));
            var png = new Texture2D(2, 2);
            // The capture is also saved as ScreenShot.png in persistentDataPath, matching the
            // 64×32 rect.
            Assert.True(png.LoadImage(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "ScreenShot.png"))));
            Assert.Equal((64, 32), (png.width, png.height));
        }

        [Fact]
        public void F20_PathsAndPointsStayOnTheNavMesh()
        {
            // Two triangles make the square from (0,0) to (10,10); a third triangle between x 20
            // and 30 is a separate piece.
            NavMesh.SetTriangulation(new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10), new Vector3(20, 0, 0), new Vector3(30, 0, 0), new Vector3(30, 0, 10) },
                new[] { 0, 2, 1, 0, 3, 2, 4, 6, 5 });
            // Inside one piece the path is just the start and end points.
            Assert.Equal(new[] { new Vector3(2, 0, 2), new Vector3(8, 0, 8) }, NavPathControl.FindPath(new Vector3(2, 0, 2), new Vector3(8, 0, 8)));
            Assert.Equal(new Vector3(5, 0, 5), NavPathControl.GetSamplePosition(new Vector3(5, 1, 5)));
            // A straight move from (5,0,5) towards (15,0,5) stops at the mesh edge x = 10.
            Assert.Equal(new Vector3(10, 0, 5), NavPathControl.ThreeCheck(new Vector3(5, 0, 5), new Vector3(15, 0, 5)));
            // (5,0,-5) is 5 from the edge z = 0, so a reach of 6 finds the mesh and 4 does not.
            Assert.True(NavPathControl.IsOnNavMesh(new Vector3(5, 0, -5), 6));
            Assert.False(NavPathControl.IsOnNavMesh(new Vector3(5, 0, -5), 4));
            var walker = new NavPathControl();
            Assert.Equal(2, walker.FindPathPosition(new Vector3(8, 0, 8), new Vector3(1, 0, 1)).Count);
            Assert.True(walker.CheckPath(new List<Vector3> { new Vector3(5, 0, 5), new Vector3(9, 0, 9) }, new Vector3(1, 0, 1)));
            // A path point at (50,0,50) is off the mesh, so the path fails.
            Assert.False(walker.CheckPath(new List<Vector3> { new Vector3(5, 0, 5), new Vector3(50, 0, 50) }, new Vector3(1, 0, 1)));
            var spots = Enumerable.Range(0, 40).Select(_ => NavTool.GetRandomLocation()).ToList();
            Assert.All(spots, p => Assert.True(NavPathControl.IsOnNavMesh(p, 0.01f)));
            // Random spots all lie on the mesh and some fall on the separate triangle beyond x 20.
            Assert.Contains(spots, p => p.x > 20);
        }

        /// <summary>
        /// Receives every forwarded callback and records it with its argument so the order can be
        /// checked.
        /// </summary>
        public class Body : MonoBehaviour, IPhysicsTriggerEnter, IPhysicsCollisionEnter, IRayCollision, IMonsterWakeUp, IAnimaEvent
        {
            public List<string> got = new List<string>();
            public void OnTriggerEnter1(Collider other, PhysicsParentDelivery d) => got.Add("trigger " + d.args);
            public void OnCollisionEnter1(Collision other, PhysicsParentDelivery d) => got.Add("hit " + d.args);
            public void OnRayCollision(RayParentDelivery d) => got.Add("ray " + d.rayArgs);
            public void Wake() => got.Add("wake");
            public void OnAnimaEvent(string args) => got.Add("anim " + args);
        }

        [Fact]
        public void F21_ContactsRaysWakeUpsAndAnimationEventsReachTheParent()
        {
            var body = new GameObject("Body", typeof(SphereCollider)).AddComponent<Body>();
            var arm = new GameObject("Arm", typeof(BoxCollider), typeof(PhysicsParentDelivery), typeof(RayParentDelivery));
            arm.transform.SetParent(body.transform);
            arm.transform.position = new Vector3(0, 0, 3);
            arm.GetComponent<PhysicsParentDelivery>().args = "arm";
            // SendMessage calls the trigger and collision handlers as the engine would;
            // PhysicsParentDelivery passes them to the parent Body with args "arm".
            arm.SendMessage("OnTriggerEnter", body.GetComponent<Collider>());
            arm.SendMessage("OnCollisionEnter", new Collision());
            // The ray from z = 10 backwards hits the arm's box at z = 3 before the sphere at the
            // origin.
            Assert.True(Physics.Raycast(new Ray(new Vector3(0, 0, 10), Vector3.back), out var hit));
            var ray = hit.collider.GetComponent<RayParentDelivery>();
            ray.rayArgs = "shot";
            ray.Execute();
            var waker = new GameObject("Waker").AddComponent<WakeUpMB>();
            // ~0 sets every layer bit, so the wake-up reaches Body whatever its layer.
            waker.layerMask = ~0;
            waker.WakeUp(Vector3.zero);
            Assert.Equal(new[] { "trigger arm", "hit arm", "ray shot", "wake" }, body.got);

            body.got.Clear();
            var animator = arm.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Jump", length = 1 } } };
            // The event at 0.5 s on Jump carries "land"; sending its function name shows it
            // reaches Body as "anim land".
            animator.AddAnimationEvent("Jump", 0.5f, "land");
            var jumpEvent = animator.runtimeAnimatorController.animationClips[0].events.Single();
            int entered = 0;
            animator.AddCall(AnimatorExtend.EAnimation.Enter, "Base Layer.Jump", () => entered++);
            arm.SendMessage(jumpEvent.functionName, jumpEvent.stringParameter);
            // AddCall listens for "Enter_" plus the state hash, so this message runs the enter
            // callback and also reaches Body.
            arm.SendMessage("OnAnimaEvent", "Enter_" + Animator.StringToHash("Base Layer.Jump"));
            var smb = ScriptableObject.CreateInstance<TorroNia.SMB.SetParameterExitSMB>();
            smb.isEnter = true;
            smb.argName = "state";
            smb.argValue = 2;
            // A default AnimatorStateInfo has hash 0, so the behaviour's enter message reads
            // "Enter_0", and it sets the int "state" to 2.
            smb.OnStateEnter(animator, default, 0);
            Assert.Equal(1, entered);
            Assert.Equal(2, animator.GetInteger("state"));
            Assert.Equal(new[] { "anim land", "anim Enter_" + Animator.StringToHash("Base Layer.Jump"), "anim Enter_0" }, body.got);
        }

        [Fact]
        public void F22_TheSkyChangesItsBoxAndBlendsItsLight()
        {
            var sky = new GameObject("SkyMa").AddComponent<SkyMa>();
            var night = new Material((Shader)null);
            // "night" has a material, a blend time of 3 and two points: one with a blue colour and
            // one with strength 0.2.
            sky.datas.Add(new SkyMa.SkyData { grid = "night", sky = night, time = 3, data = { new SkyMa.SkyDataPoint { id = 0, color = Color.blue }, new SkyMa.SkyDataPoint { id = 2, strength = 0.2f } } });
            RenderSettings.ambientSkyColor = Color.white;
            RenderSettings.ambientIntensity = 1;
            sky.SetSky("day");
            // A name with no data leaves the skybox as it was, null here.
            Assert.Null(RenderSettings.skybox);
            sky.SetSky("night");
            Assert.Same(night, RenderSettings.skybox);
            Engine.RunSeconds(0.6f);
            var light = RenderSettings.ambientSkyColor;
            // After 0.6 s the ambient colour has moved towards blue: red below 0.3 and blue at 1.
            Assert.True(light.r < 0.3f && light.b == 1f);
            Assert.InRange(RenderSettings.ambientIntensity, 0.2f, 0.4f);
            Engine.RunSeconds(0.3f);
            // The blend keeps going, so red keeps falling.
            Assert.True(RenderSettings.ambientSkyColor.r < light.r);
            Engine.RunSeconds(0.2f);
            light = RenderSettings.ambientSkyColor;
            Engine.RunSeconds(0.5f);
            // After another 0.5 s the colour no longer changes, so the blend has ended.
            Assert.Equal(light, RenderSettings.ambientSkyColor);
        }

        [Fact]
        public void F23_TheAndroidBridgeCallsThePhoneAndSwallowsItsFailures()
        {
            Boot();
            var permissions = SingletonMono<PermissionSDK>.I;
            bool answered = false;
            permissions.onPermission += () => answered = true;
            // PermissionLocal reports through onPermission; location is then granted and no
            // request is still pending.
            permissions.PermissionLocal();
            Assert.True(Engine.RunUntil(() => answered, 1));
            Assert.True(permissions.IsLocationPermission());
            Assert.False(permissions.IsRequestLocation());

            var log = Log();
            // A failed call returns null and logs the method name, the Java exception and each
            // argument with its type.
            Assert.Null(AndroidSDKHelper.FuncStaticCall<string>("com.example.Missing", "GetName", 1));
            Assert.Null(AndroidSDKHelper.FuncCall<string>("getPackageName"));
            Assert.Contains("methodName:GetName message: java.lang.ClassNotFoundException: com.example.Missing", log.ToString());
            Assert.Contains("1 type: Int32", log.ToString());
            Assert.Contains("methodName:getPackageName message: java.lang.NoSuchMethodError", log.ToString());
            bool ran = false;
            AndroidSDKHelper.UIRun(new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"), () => ran = true);
            // UIRun runs the action before it returns, so the flag is already set.
            Assert.True(ran);
        }

        [Fact]
        public void F24_MarkersAreThereForAReader()
        {
            var quoted = typeof(GameInit).Assembly.GetTypes().Where(RefTools.IsHasAttribute<TorroNia.AutoQuote.AAutoQuote>).ToList();
            // Exactly 24 types in the game assembly carry the attribute; marking or unmarking a
            // type changes this count.
            Assert.Equal(24, quoted.Count);
            Assert.Contains(typeof(TorroNia.AutoQuote.MonoAutoQuote), quoted);
            Assert.True(RefTools.IsSubClass<TorroNia.AutoQuote.IAutoQuote>(typeof(TorroNia.AutoQuote.MonoAutoQuote)));
            // SetSky is marked with QuickMethod.
            Assert.True(typeof(SkyMa).GetMethod("SetSky").IsDefined(typeof(TorroNia.Attribute.QuickMethod), false));
            InitTorroNia.InitTorroNiaAsset();
            var speed = new GameObject("GameSpeedMB").AddComponent<GameSpeedMB>();
            speed.speed = 0.5f;
            // ApplySpeed copies speed into Time.timeScale.
            speed.ApplySpeed();
            Assert.Equal(0.5f, Time.timeScale);
        }
    }
}
