// Stand-in for Unity's Android bridge: calls go to the .NET class whose full name is the Java class name (the
// stand-ins of the phone's Java plug-ins); a class or member the phone lacks throws an AndroidJavaException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        internal AndroidJavaException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class AndroidJavaObject
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
        static bool referencesLoaded;
        readonly Type type;
        readonly object instance;

        /// <summary>
        /// Unity's AndroidJavaObject has a public constructor taking a class name and arguments,
        /// and is IDisposable; here objects come only through AndroidJavaClass or a call's result,
        /// and nothing is released.
        /// </summary>
        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        internal static Type FindClass(string className)
        {
            if (classes.TryGetValue(className, out var found)) return found;
            Type Search() => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            found = Search();
            if (found == null && !referencesLoaded)
            {
                referencesLoaded = true;
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (var r in a.GetReferencedAssemblies())
                        try { Assembly.Load(r); } catch (Exception) { }
                found = Search();
            }
            if (found == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return classes[className] = found;
        }

        static object Fit(object arg, Type to)
        {
            if (arg == null || to.IsInstanceOfType(arg)) return arg;
            if (arg is AndroidJavaObject jo) return jo.instance;
            if (arg is Delegate d) return Delegate.CreateDelegate(to, d, d.GetType().GetMethod("Invoke"));
            return Convert.ChangeType(arg, to, CultureInfo.InvariantCulture);
        }

        static T As<T>(object value)
        {
            if (value == null) return default;
            if (value is T t) return t;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value.GetType(), value);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        object Invoke(bool isStatic, string methodName, object[] args)
        {
            args = args ?? new object[0];
            var flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            // Unity finds the Java method by a signature built from the arguments' types; this
            // stub matches by name and count, preferring an overload that accepts the arguments,
            // else the first of that count.
            var candidates = type.GetMethods(flags).Where(m => m.Name == methodName && m.GetParameters().Length == args.Length).ToArray();
            var method = candidates.FirstOrDefault(m => m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
                ?? candidates.FirstOrDefault();
            if (method == null) throw new AndroidJavaException($"java.lang.NoSuchMethodError: {type.FullName}.{methodName}");
            var ps = method.GetParameters();
            try { return method.Invoke(isStatic ? null : instance, args.Select((a, i) => Fit(a, ps[i].ParameterType)).ToArray()); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().FullName + ": " + e.InnerException.Message, e.InnerException); }
        }

        public void Call(string methodName, params object[] args) => Invoke(false, methodName, args);

        public T Call<T>(string methodName, params object[] args) => As<T>(Invoke(false, methodName, args));

        public void CallStatic(string methodName, params object[] args) => Invoke(true, methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => As<T>(Invoke(true, methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            var field = type.GetField(fieldName, Any | BindingFlags.Static);
            if (field != null) return As<T>(field.GetValue(null));
            var prop = type.GetProperty(fieldName, Any | BindingFlags.Static);
            if (prop != null) return As<T>(prop.GetValue(null));
            throw new AndroidJavaException($"java.lang.NoSuchFieldError: {type.FullName}.{fieldName}");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
}
