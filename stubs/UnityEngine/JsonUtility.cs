// Stand-in for the Unity engine's JsonUtility, with Unity's rules: public and [SerializeField] fields only
// (no properties), exact names, missing keys keep their defaults, nested types need [Serializable],
// enums as numbers, null strings, lists and nested objects written as "", [] and {}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType(), 0);
            if (!prettyPrint) return sb.ToString();
            using var doc = JsonDocument.Parse(sb.ToString());
            return JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // A type derived from UnityEngine.Object, such as a MonoBehaviour or ScriptableObject,
            // passes this check and is created through Activator in this stub, unlike Unity, which
            // throws this same ArgumentException for such types and only fills them through
            // FromJsonOverwrite.
            if (type.IsPrimitive || type == typeof(string) || type.IsAbstract)
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = type.IsValueType ? Activator.CreateInstance(type) : CreateInstance(type);
            Overwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => Overwrite(json, objectToOverwrite);

        static void Overwrite(string json, object obj)
        {
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true });
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
                throw new ArgumentException("JSON parse error: Invalid value.");
            ReadFields(doc.RootElement, obj, obj.GetType());
        }

        static object CreateInstance(Type type) => Activator.CreateInstance(type, true);

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour)
                 && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType))
                        yield return f;
        }

        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Supported(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static void ReadFields(JsonElement el, object obj, Type type)
        {
            foreach (var f in Fields(type))
            {
                if (!el.TryGetProperty(f.Name, out var v)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (TryRead(v, f.FieldType, f.GetValue(obj), out var value)) f.SetValue(obj, value);
            }
        }

        static bool TryRead(JsonElement v, Type t, object current, out object value)
        {
            value = null;
            try
            {
                if (t == typeof(string))
                {
                    if (v.ValueKind == JsonValueKind.String) value = v.GetString();
                    else if (v.ValueKind == JsonValueKind.Null) value = "";
                    else if (v.ValueKind == JsonValueKind.Number || v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) value = v.GetRawText();
                    else return false;
                    return true;
                }
                if (t == typeof(bool))
                {
                    if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) { value = v.GetBoolean(); return true; }
                    if (v.ValueKind == JsonValueKind.Number) { value = v.GetDouble() != 0; return true; }
                    return false;
                }
                if (t.IsEnum)
                {
                    if (v.ValueKind != JsonValueKind.Number) return false;
                    value = Enum.ToObject(t, v.GetInt64());
                    return true;
                }
                if (t.IsPrimitive)
                {
                    if (v.ValueKind != JsonValueKind.Number) return false;
                    var d = v.GetDouble();
                    value = t == typeof(float) || t == typeof(double) ? Convert.ChangeType(d, t, CultureInfo.InvariantCulture)
                        : Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
                    return true;
                }
                if (t.IsArray || t.IsGenericType)
                {
                    var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var items = new List<object>();
                    if (v.ValueKind == JsonValueKind.Array)
                        foreach (var item in v.EnumerateArray())
                            items.Add(TryRead(item, et, null, out var iv) ? iv : Default(et));
                    else if (v.ValueKind != JsonValueKind.Null) return false;
                    if (t.IsArray)
                    {
                        var arr = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                        value = arr;
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(t);
                        foreach (var i in items) list.Add(i);
                        value = list;
                    }
                    return true;
                }
                if (v.ValueKind != JsonValueKind.Object) return false;
                var o = current ?? (t.IsValueType ? Activator.CreateInstance(t) : CreateInstance(t));
                ReadFields(v, o, t);
                value = o;
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidOperationException)
            {
                return false;
            }
        }

        static object Default(Type t) => t == typeof(string) ? "" : t.IsValueType ? Activator.CreateInstance(t) : Supported(t) && !t.IsArray && !t.IsGenericType ? CreateInstance(t) : null;

        static void WriteObject(StringBuilder sb, object obj, Type type, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Fields(type))
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType, depth + 1);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, int depth)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(t)) { sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}'); return; }
            if (t.IsArray || t.IsGenericType)
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                if (v is IEnumerable e)
                {
                    bool first = true;
                    foreach (var item in e)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteValue(sb, item, et, depth);
                    }
                }
                sb.Append(']');
                return;
            }
            if (depth > 10 || v == null && !t.IsValueType) { if (depth > 10) { sb.Append("{}"); return; } v = CreateInstance(t); }
            WriteObject(sb, v, t, depth);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
