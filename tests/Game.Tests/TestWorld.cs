using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection { }

    /// <summary>Starts each test on a fresh game: no objects, the game's static state as at load, empty PlayerPrefs.</summary>
    public static class TestWorld
    {
        public static readonly string Root = Player.Program.FindProjectRoot();

        public static void Reset()
        {
            Debug.output = null;
            Engine.Reset();
            foreach (var asm in new[] { typeof(GameInit).Assembly, typeof(DG.Tweening.DOTween).Assembly })
                foreach (var t in asm.GetTypes().SelectMany(Closed).Distinct())
                    ResetStatics(t);
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Player.SceneBuilder.Setup(Root);
        }

        static System.Collections.Generic.IEnumerable<Type> Closed(Type t)
        {
            for (var b = t; b != null; b = b.BaseType)
                if (!b.ContainsGenericParameters) yield return b;
        }

        static void ResetStatics(Type t)
        {
            if (t.Name.Contains('<') || t.Assembly == typeof(object).Assembly) return;
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral) continue;
                if (!f.IsInitOnly) f.SetValue(null, null);
                else if (f.GetValue(null) is IDictionary d) d.Clear();
                else if (f.GetValue(null) is IList l && !l.IsFixedSize) l.Clear();
            }
            try { t.TypeInitializer?.Invoke(null, null); }
            catch (TargetInvocationException) { }
        }
    }
}
