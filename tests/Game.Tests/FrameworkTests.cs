using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The TorroNia framework's jobs (JOBS.md F).</summary>
    [Collection("engine")]
    public class FrameworkTests
    {
        public FrameworkTests() => TestWorld.Reset();

        public class CountingMa : MonoBehaviour, IMa
        {
            public static List<string> calls = new List<string>();
            public bool IsInit { get; private set; }
            public void Init() { calls.Add(name); IsInit = true; }
            public void Release() { }
        }

        public class TestFrameWork : GameFrameWorkMa
        {
            public static int initCalls;
            protected override void OnTorroNiaInit() => initCalls++;
        }

        [Fact]
        public void F1_FrameworkWakesCollectsManagersInitsThemAndCallsOnTorroNiaInit()
        {
            CountingMa.calls.Clear();
            TestFrameWork.initCalls = 0;
            var root = new GameObject("Root");
            root.SetActive(false);
            var fw = root.AddComponent<TestFrameWork>();
            foreach (var n in new[] { "A", "B" })
                new GameObject(n, typeof(CountingMa)).transform.SetParent(root.transform);
            var off = new GameObject("Off", typeof(CountingMa));
            off.transform.SetParent(root.transform);
            off.SetActive(false);
            root.SetActive(true);

            Assert.Equal(new[] { "effect", "entity", "ui" }, new[] { fw.effect.name, fw.entity.name, fw.ui.name });
            Assert.Equal(3, fw.maAll.Count);
            Engine.RunUntil(() => TestFrameWork.initCalls > 0, 3);
            Assert.Equal(new[] { "A", "B" }, CountingMa.calls);
            Assert.Equal(1, TestFrameWork.initCalls);
            Assert.Same(fw, SingletonMono<GameFrameWorkMa>.I);
        }
    }
}
