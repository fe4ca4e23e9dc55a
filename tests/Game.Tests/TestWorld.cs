/*
 * Puts the game back to its load-time state before each test. On the first Reset it runs the
 * static constructors of the game and DOTween types and records every non-constant static field.
 * Every Reset then writes copies of those values back, refilling readonly dictionaries and lists
 * in place. Unless prefs are kept it points the data path at a new temp folder, then rebuilds
 * scenes from the repository root. Helpers drive a start up to login and home, and ServerTest
 * gives each test its own local server that web requests are redirected to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Player;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// These tests share static engine state, so they run one at a time.
    /// </summary>
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection { }

    /// <summary>Starts each test on a fresh game: no objects, the game's static state as at load, empty PlayerPrefs.</summary>
    public static class TestWorld
    {
        /// <summary>
        /// CallerFilePath gives this source file's path; two levels up from tests/Game.Tests is the
        /// repository root handed to SceneBuilder.Setup.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Source()), "..", ".."));

        static string Source([System.Runtime.CompilerServices.CallerFilePath] string path = "") => path;

        /// <summary>
        /// Filled once and then kept; keys are static fields and values their first values.
        /// </summary>
        static Dictionary<FieldInfo, object> initial;

        public static void Reset(bool keepPrefs = false)
        {
            Debug.output = Environment.GetEnvironmentVariable("TEST_LOG") == null ? null : Console.Error;
            Engine.Reset();
            if (initial == null)
            {
                initial = new Dictionary<FieldInfo, object>();
                // Closed adds each type's non-open base types, so a generic type's closed base is
                // recorded too; Distinct drops the repeats.
                foreach (var t in new[] { typeof(GameInit).Assembly, typeof(DG.Tweening.DOTween).Assembly }.SelectMany(a => a.GetTypes()).SelectMany(Closed).Distinct())
                {
                    // Skips types whose names contain '<', and base types from the core library
                    // such as object.
                    if (t.Name.Contains('<') || t.Assembly == typeof(object).Assembly) continue;
                    // Forces the static constructor so the recorded values are the initialised
                    // ones.
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    // DeclaredOnly records an inherited static once, under its declaring type;
                    // const fields cannot be set, so they are left out.
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral) initial[f] = Copy(f.GetValue(null));
                }
            }
            foreach (var pair in initial)
            {
                // Writable fields get a fresh copy so a test's changes never reach the snapshot.
                // Readonly collections are refilled in place; arrays and other readonly values are
                // left as they are.
                if (!pair.Key.IsInitOnly) pair.Key.SetValue(null, Copy(pair.Value));
                else if (pair.Key.GetValue(null) is IDictionary d) { d.Clear(); foreach (DictionaryEntry e in (IDictionary)pair.Value) d.Add(e.Key, e.Value); }
                else if (pair.Key.GetValue(null) is IList l && !l.IsFixedSize) { l.Clear(); foreach (var e in (IList)pair.Value) l.Add(e); }
            }
            // A new Guid folder on each reset means nothing saved earlier is found.
            Application.persistentDataPath = keepPrefs ? Application.persistentDataPath : Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Player.SceneBuilder.Setup(Root);
        }

        public static bool Shows(string screen) => ConsoleView.Screens().Any(s => s.name == screen + "(Clone)");

        public static string Text(string path) => ConsoleView.Find(path).GetComponent<Text>().text;

        /// <summary>A touch on the object at the path, then two frames.</summary>
        public static void Click(string path)
        {
            ConsoleView.Click(ConsoleView.Find(path));
            Engine.Run(2);
        }

        /// <summary>A start that reaches the login screen (consent given earlier), with the terms accepted earlier or not.</summary>
        public static void Start(bool terms = true)
        {
            // Boot goes straight to login; with terms, the saved "1" starts the terms toggle on.
            PlayerData.I.PrivacyPolicy = 1;
            if (terms) PlayerPrefs.SetString("Comments", "1");
            SceneManager.LoadScene("Boot");
            if (Application.platform == RuntimePlatform.IPhonePlayer) ConsoleView.Execute("native IOSSDK OnIOSSystem13 true");
            Assert.True(Engine.RunUntil(() => Shows("UILogin"), 10));
            // Three more frames after login appears, as the login tests use before reading the
            // screen.
            Engine.Run(3);
        }

        public static void Home(string nickname) =>
            Assert.True(Engine.RunUntil(() => Shows("UIMain") && Text("UIMain/mNickname") == nickname, 10), ConsoleView.Show());

        /// <summary>The WeChat sign-in with the account the person picks, up to the home screen.</summary>
        public static void WeChat(string openid, string nickname)
        {
            ConsoleView.Execute($"wechat {openid} {nickname}");
            Click("UILogin/mBtnWeiXin");
            Home(nickname);
        }

        static IEnumerable<Type> Closed(Type t)
        {
            for (var b = t; b != null; b = b.BaseType)
                if (!b.ContainsGenericParameters) yield return b;
        }

        /// <summary>A fresh copy of a static's first value: collections with the same items (through their copy
        /// constructor), other objects memberwise.</summary>
        static object Copy(object v)
        {
            if (v == null || v is string || v is ValueType || v is Delegate || v is Type || v is UnityEngine.Object || v is Array) return v;
            // Looks for a one-argument constructor taking an interface that v implements. A
            // List<int> holding 1 and 2 matches List(IEnumerable<int>) and gives a new list with 1
            // and 2, while Dictionary's IEqualityComparer constructor is passed over because v is
            // not a comparer.
            var copyCtor = v is IEnumerable ? v.GetType().GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsInstanceOfType(v) && c.GetParameters()[0].ParameterType.IsInterface) : null;
            if (copyCtor != null) return copyCtor.Invoke(new[] { v });
            // A shallow clone, so the clone's fields still point at the same inner objects.
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
        }
    }

    /// <summary>A test on a fresh game against the server stand-in on a free loopback port.</summary>
    public abstract class ServerTest : IDisposable
    {
        protected readonly ServerStub.Server server = new ServerStub.Server();

        protected ServerTest()
        {
            TestWorld.Reset();
            // Port 0 lets the system pick a free port, which server.Url then reports.
            server.Start(0);
            WebRedirect.server = server.Url;
        }

        /// <summary>
        /// Clears the redirect and the player environment settings a test may set, so the next test
        /// does not inherit them.
        /// </summary>
        public virtual void Dispose()
        {
            server.Stop();
            WebRedirect.server = null;
            foreach (var setting in new[] { "PLAYER_PLATFORM", "APPLE_USER", "APPLE_NICKNAME", "PLAYER_LOCATION", "PLAYER_PERMISSIONS" })
                Environment.SetEnvironmentVariable(setting, null);
        }
    }
}
