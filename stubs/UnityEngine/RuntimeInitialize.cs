// Stand-in for the Unity player's start-up calls: the static methods marked [RuntimeInitializeOnLoadMethod].
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class RuntimeInitialize
    {
        /// <summary>Runs every static [RuntimeInitializeOnLoadMethod] method, as the player does once the first scene has loaded.</summary>
        public static void Run()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")))
                foreach (var t in asm.GetTypes())
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                            m.Invoke(null, null);
        }
    }
}
