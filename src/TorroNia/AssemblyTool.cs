/*
 * Resolves a class name to a Type by trying, in order, a cached assembly, Type.GetType, and then
 * every assembly loaded in the current AppDomain, returning null when none of them knows the name.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace TorroNia
{
    public static class AssemblyTool
    {
        static Assembly cacheAssembly = null;
        public static string cacheAssemblyName = "Assembly-CSharp";

        public static Type SearchType(string className)
        {
            Type tp = null;


            if (cacheAssembly != null)
            {
                tp = cacheAssembly.GetType(className);
            }

            if (tp == null)
            {
                tp = Type.GetType(className);
            }

            if (tp == null)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                for (int i = 0; i < assemblies.Length; i++)
                {
                    Assembly assemblyItem = assemblies[i];
                    tp = assemblyItem.GetType(className);

                    // The scan caches the assembly named cacheAssemblyName as it passes it, so
                    // later lookups try that assembly first; the loop can break on a match before
                    // it reaches that assembly.
                    if (cacheAssemblyName == assemblyItem.GetName().Name)
                    {
                        cacheAssembly = assemblyItem;
                    }

                    if (tp != null)
                    {
                        break;
                    }
                }
            }

            return tp;

        }

    }
}
