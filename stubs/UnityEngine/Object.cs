// Stand-in for the Unity engine's object model: Object with Unity's fake null, Instantiate (deep copy
// of the object tree with references inside the copy pointing into the copy), Destroy at the end of
// the frame, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        internal bool destroyQueued;
        string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => instanceId;

        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj) || obj.destroyQueued) return;
            if (t > 0f)
            {
                Engine.AddTimer(t, () => Destroy(obj));
                return;
            }
            obj.destroyQueued = true;
            Engine.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (obj.isAsset && !allowDestroyingAssets)
                throw new InvalidOperationException("Destroying assets is not permitted to avoid data loss.");
            obj.DestroyNow();
        }

        internal bool isAsset;

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) throw new MissingReferenceException("The object of type 'Object' has been destroyed but you are still trying to access it.");
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.scene = SceneManagement.SceneManager.dontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.isAsset) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Instantiate(original, parent);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static Object Instantiate(Object original) => Instantiate(original, null, false);

        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Cloner.CloneObject(original, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var goCopy = Cloner.CloneTree(srcGo, map);
            goCopy.name = srcGo.name + "(Clone)";
            goCopy.transform.SetParent(parent, worldPositionStays);
            if (parent == null) goCopy.scene = SceneManagement.SceneManager.GetActiveScene();
            Cloner.FillFields(map);
            goCopy.OnCreatedTree();
            return original is Component ? (Object)map[original] : goCopy;
        }
    }

    /// <summary>Copies object trees and serialized field values, remapping references into the copy.</summary>
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            go.isAsset = false;
            go.selfActive = src.selfActive;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isStatic = src.isStatic;
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                Component copy;
                if (c is Transform st)
                {
                    if (st is RectTransform && !(go.transform is RectTransform)) go.SwapToRectTransform();
                    copy = go.transform;
                    go.transform.CopyLocal(st);
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.gameObject = go;
                    go.components.Add(copy);
                }
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        internal static void FillFields(Dictionary<object, object> map)
        {
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, src.GetType(), map);
            }
        }

        internal static object CloneObject(Object original, Dictionary<object, object> map)
        {
            var copy = Activator.CreateInstance(original.GetType(), true);
            map[original] = copy;
            CopyFields(original, copy, original.GetType(), map);
            return copy;
        }

        internal static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Component)) continue;
                if (t == typeof(Behaviour)) { ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag; continue; }
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) && !(t.Assembly == typeof(Object).Assembly)) continue;
                    if (f.IsInitOnly && t.Assembly != typeof(Object).Assembly) continue;
                    var v = CopyValue(f.GetValue(src), map);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsStatic) return false;
            if (f.IsPublic) return true;
            return f.IsDefined(typeof(SerializeField), true);
        }

        internal static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object uo)
                return map.TryGetValue(uo, out var m) ? m : uo;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType && !HasObjectFields(type)) return v;
            if (v is Delegate || v is IDictionary) return Skip;
            if (v is Array arr)
            {
                var a2 = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { var e = CopyValue(arr.GetValue(i), map); a2.SetValue(e == Skip ? arr.GetValue(i) : e, i); }
                return a2;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l2 = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) { var e = CopyValue(item, map); l2.Add(e == Skip ? item : e); }
                return l2;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is IDictionary))
            {
                if (map.TryGetValue(v, out var done)) return done;
                var copy = type.IsValueType ? v : Activator.CreateInstance(type, true);
                if (!type.IsValueType) map[v] = copy;
                CopyFields(v, copy, type, map);
                return copy;
            }
            return Skip;
        }

        /// <summary>A value that Unity does not serialize: the copy keeps its own.</summary>
        internal static readonly object Skip = new object();

        static bool HasObjectFields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Any(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != t);
    }

    /// <summary>
    /// Only three of Unity's flags exist here. Unity also has HideInInspector (2), DontSaveInEditor
    /// (4), NotEditable (8), DontSaveInBuild (16), DontUnloadUnusedAsset (32) and HideAndDontSave
    /// (61), so a mask that sets those bits has no named member here.
    /// </summary>
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52 }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.CallMessage(so, "Awake");
            Engine.CallMessage(so, "OnEnable");
            return so;
        }
    }
}
