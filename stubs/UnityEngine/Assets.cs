// Stand-in for the Unity engine's asset loading: Resources, AssetBundle and prefabs. A prefab is a view file
// (plain text, read by Views below); an asset bundle is a text file that lists the asset paths it holds (and may
// carry a view of its own under a path).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Builds prefab assets from view files. A view file stands in for a prefab: line 1 names the components on the
    /// root (the root is named after the file); each further line, indented two spaces a level, is a child:
    /// <c>name[*N][: Comp, Comp][ [field=value, ...]][ "text"][ off]</c> (N copies; each field set on the last
    /// component that has it, a reference field to the object of that name in the file; the text goes to its Text; off =
    /// inactive). Every public or [SerializeField] field of a game
    /// component whose type is a component or GameObject is then filled with the child named after the field
    /// (else the deeper object of that name; made when the file does not name it), and that child's components are
    /// filled the same way; a list or array field takes the children of the child named after it (or of the object
    /// itself when it bears the field's name), or, for assets,
    /// <c>[field=N]</c> gives N blank ones; <c>[field=name]</c> on a component or GameObject field or property points it
    /// at the object of that name in the file, <c>[field=null]</c> leaves it empty. Fields of engine components are
    /// filled only from children (else siblings, as a toggle's group) that the file names. A vector is written "x y"
    /// or "x y z": <c>[sizeDelta=400 400]</c>.
    /// </summary>
    public static class Views
    {
        static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        // Fields that the file points at an object by its name ("[dynamic=mDynamicNode]"), set once the tree is built.
        static readonly HashSet<(object, string)> empty = new HashSet<(object, string)>();

        /// <summary>The project folder that holds Assets/.</summary>
        public static string ProjectRoot => Path.GetDirectoryName(Application.dataPath.TrimEnd('/', '\\'));

        public static string AssetFile(string assetPath) =>
            Path.IsPathRooted(assetPath) ? assetPath : Path.Combine(ProjectRoot, assetPath);

        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .Where(x => (x.FullName == name || x.Name == name) && (typeof(Component).IsAssignableFrom(x) || x == typeof(GameObject)))
                .OrderBy(x => x.FullName == name ? 0 : 1).FirstOrDefault();
            return types[name] = t;
        }

        /// <summary>The prefab asset of a view file (the same object on every load).</summary>
        public static GameObject Load(string file)
        {
            file = Path.GetFullPath(file);
            if (cache.TryGetValue(file, out var go) && go) return go;
            go = Engine.BuildAsset(() => Build(Path.GetFileNameWithoutExtension(file), File.ReadAllLines(file)));
            cache[file] = go;
            return go;
        }

        /// <summary>The prefab asset of a view that an asset bundle carries (key: the bundle and the asset path).</summary>
        public static GameObject Load(string key, string[] lines)
        {
            if (cache.TryGetValue(key, out var go) && go) return go;
            return cache[key] = Engine.BuildAsset(() => Build(Path.GetFileNameWithoutExtension(key), lines));
        }

        static GameObject Build(string rootName, string[] lines)
        {
            var rows = lines.Select(l => l.TrimEnd()).Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")).ToList();
            var root = new GameObject(rootName);
            root.AddComponent<RectTransform>();
            if (rows.Count > 0) Apply(root, rows[0].Trim(), true);
            var stack = new List<GameObject> { root };
            foreach (var row in rows.Skip(1))
            {
                int depth = (row.Length - row.TrimStart().Length) / 2;
                var parent = stack[Math.Min(depth, stack.Count) - 1 >= 0 ? Math.Min(depth, stack.Count) - 1 : 0];
                var spec = row.Trim();
                var namePart = spec.Split(new[] { ':', ' ', '[', '"' }, 2)[0];
                int copies = 1;
                if (namePart.Contains('*'))
                {
                    copies = int.Parse(namePart.Substring(namePart.IndexOf('*') + 1));
                    namePart = namePart.Substring(0, namePart.IndexOf('*'));
                }
                GameObject node = null;
                for (int i = 0; i < copies; i++)
                {
                    node = new GameObject(namePart);
                    node.AddComponent<RectTransform>();
                    node.transform.SetParent(parent.transform, false);
                    Apply(node, spec.Substring(spec.IndexOf(namePart) + namePart.Length + (copies > 1 ? 1 + copies.ToString().Length : 0)), false);
                }
                stack.RemoveRange(Math.Min(depth, stack.Count), stack.Count - Math.Min(depth, stack.Count));
                stack.Add(node);
            }
            foreach (var link in links) link(root);
            links.Clear();
            Fill(root);
            empty.Clear();
            return root;
        }

        /// <summary>Reference fields set by name ("[group=tg]"), joined once the whole file is built.</summary>
        static readonly List<Action<GameObject>> links = new List<Action<GameObject>>();

        static void Apply(GameObject node, string spec, bool isRoot)
        {
            spec = spec.Trim();
            if (spec.EndsWith(" off") || spec == "off") { node.SetActive(false); spec = spec.Substring(0, spec.Length - 3).Trim(); }
            string text = null;
            int q = spec.IndexOf('"');
            if (q >= 0) { text = spec.Substring(q + 1).TrimEnd('"'); spec = spec.Substring(0, q).Trim(); }
            string sets = null;
            int b = spec.IndexOf('[');
            if (b >= 0) { sets = spec.Substring(b + 1).TrimEnd(']'); spec = spec.Substring(0, b).Trim(); }
            if (!isRoot) spec = spec.TrimStart(':').Trim();
            var listed = new List<Component>();
            foreach (var name in spec.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                var t = FindType(name) ?? throw new ArgumentException("view: no component named " + name);
                listed.Insert(0, node.GetComponent(t) ?? node.AddComponent(t));
            }
            if (sets != null && listed.Count > 0)
                foreach (var pair in sets.Split(','))
                {
                    var kv = pair.Split('=');
                    SetMember(listed.FirstOrDefault(c => HasMember(c, kv[0].Trim())) ?? listed[0], kv[0].Trim(), kv[1].Trim());
                }
            if (text != null)
            {
                var textComp = node.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == "Text");
                textComp?.GetType().GetProperty("text")?.SetValue(textComp, text);
            }
        }

        static bool HasMember(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy) != null
            || target.GetType().GetProperty(name) != null;

        static void SetMember(object target, string name, string value)
        {
            var t = target.GetType();
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
            var p = f == null ? t.GetProperty(name) : null;
            var type = f?.FieldType ?? p?.PropertyType ?? throw new ArgumentException($"view: {t.Name} has no {name}");
            if (IsRef(type))
            {
                if (value == "null") empty.Add((target, name));
                else links.Add(root =>
                {
                    var o = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == value) ?? throw new ArgumentException("view: no object named " + value);
                    object r = type == typeof(GameObject) ? o.gameObject : typeof(Transform).IsAssignableFrom(type) ? o : o.GetComponent(type);
                    if (f != null) f.SetValue(target, r); else p.SetValue(target, r);
                });
                return;
            }
            object v = type.IsEnum ? Enum.Parse(type, value) : type.IsArray || type.IsGenericType ? Placeholders(type, int.Parse(value), name)
                : type == typeof(Vector2) || type == typeof(Vector3) ? Vector(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
        }

        /// <summary>A vector written "x y" or "x y z": "[anchoredPosition=0 -4000]".</summary>
        static object Vector(Type type, string value)
        {
            var n = value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return type == typeof(Vector2) ? (object)new Vector2(n[0], n[1]) : new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
        }

        /// <summary>A list or array of n blank assets (sprites, textures, ...): "[iconSpr=4]", named iconSpr0 ... iconSpr3.</summary>
        static object Placeholders(Type type, int n, string name)
        {
            var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var items = Array.CreateInstance(et, n);
            for (int i = 0; i < n; i++)
            {
                items.SetValue(Activator.CreateInstance(et, true), i);
                if (items.GetValue(i) is Object asset) asset.name = name + i;
            }
            return type.IsArray ? items : Activator.CreateInstance(type, new object[] { items });
        }

        static bool IsRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        static void Fill(GameObject node)
        {
            foreach (var c in node.GetComponents<Component>().ToArray())
                if (!(c is Transform)) FillComponent(c, node);
            foreach (Transform ch in node.transform)
                Fill(ch.gameObject);
        }

        static void FillComponent(Component c, GameObject node)
        {
            bool game = c.GetType().Assembly != typeof(Object).Assembly;
            foreach (var f in JsonUtility.Fields(c.GetType()))
            {
                var ft = f.FieldType;
                if (IsRef(ft))
                {
                    if (f.GetValue(c) is Object o && o || empty.Contains((c, f.Name))) continue;
                    var child = node.transform.Find(f.Name) ?? node.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == f.Name);
                    if (child == null && (!game || ft.IsAbstract || ft.IsInterface)) continue;
                    bool made = child == null;
                    if (made)
                    {
                        var go = new GameObject(f.Name);
                        go.AddComponent<RectTransform>();
                        go.transform.SetParent(node.transform, false);
                        child = go.transform;
                    }
                    object value = ft == typeof(GameObject) ? child.gameObject : typeof(Transform).IsAssignableFrom(ft) ? child
                        : child.GetComponent(ft) ?? (ft.IsAbstract ? null : child.gameObject.AddComponent(ft));
                    f.SetValue(c, value);
                    if (made) Fill(child.gameObject);
                }
                else if ((ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) && IsRef(ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0]))
                {
                    var holder = node.transform.Find(f.Name) ?? (node.name == f.Name ? node.transform : null);
                    if (holder == null) continue;
                    var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    var items = holder.children.Select(ch => et == typeof(GameObject) ? (object)ch.gameObject : typeof(Transform).IsAssignableFrom(et) ? ch : ch.GetComponent(et))
                        .Where(x => x != null).ToList();
                    if (ft.IsArray)
                    {
                        var arr = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                        f.SetValue(c, arr);
                    }
                    else
                    {
                        var list = (System.Collections.IList)Activator.CreateInstance(ft);
                        foreach (var i in items) list.Add(i);
                        f.SetValue(c, list);
                    }
                }
            }
            if (!game)
                foreach (var p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (!p.CanWrite || !p.CanRead || !IsRef(p.PropertyType) || p.GetIndexParameters().Length > 0 || p.Name == "gameObject" || p.Name == "transform") continue;
                    var child = node.transform.Find(p.Name) ?? node.transform.parent?.Find(p.Name);
                    if (child == null) continue;
                    p.SetValue(c, p.PropertyType == typeof(GameObject) ? child.gameObject : typeof(Transform).IsAssignableFrom(p.PropertyType) ? child : child.GetComponent(p.PropertyType));
                }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Only files with these extensions, directly under Assets/Resources, are found here,
        /// unlike Unity, which loads any imported asset from every Resources folder in the project.
        /// </summary>
        static readonly string[] extensions = { ".prefab", ".asset", ".txt", ".json", ".bytes", ".png", ".jpg", ".wav", ".mp3", ".ogg" };

        static string Find(string path)
        {
            var dir = Path.Combine(Application.dataPath, "Resources");
            foreach (var ext in extensions)
            {
                var file = Path.Combine(dir, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            var file = Find(path);
            return file == null ? null : AssetLoader.LoadFile(file, type);
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest();
            Engine.RunOnMainThread(() => { req.asset = Load(path, type); req.Complete(); });
            return req;
        }

        /// <summary>
        /// This stub ignores the asset and frees nothing, unlike Unity, which unloads the given
        /// asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// The operation is marked complete at once and nothing is unloaded, unlike Unity, which
        /// finds and unloads unused assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object => (T)GetBuiltinResource(typeof(T), path);

        /// <summary>
        /// Any type and path give a new blank object named after the path's file name, unlike
        /// Unity, which returns the engine's own built-in resource at that path.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileNameWithoutExtension(path);
            return o;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>Reads one asset file as the type asked for.</summary>
    internal static class AssetLoader
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static Object LoadFile(string file, Type type)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".prefab")
            {
                var go = Views.Load(file);
                if (type == typeof(GameObject) || type == typeof(Object) || type.IsAssignableFrom(typeof(GameObject))) return go;
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            var key = file + "|" + type.FullName;
            if (cache.TryGetValue(key, out var cached) && cached) return cached;
            Object o = null;
            if (ext == ".asset")
            {
                // A ScriptableObject: line 1 is its class, the rest its fields as JSON.
                var lines = File.ReadAllLines(file);
                var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(lines[0].Trim())).FirstOrDefault(x => x != null)
                    ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(x => x.Name == lines[0].Trim());
                var so = ScriptableObject.CreateInstance(t);
                var json = string.Join("\n", lines.Skip(1));
                if (json.Trim().Length > 0) JsonUtility.FromJsonOverwrite(json, so);
                o = so;
            }
            else if (ext == ".png" || ext == ".jpg")
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file));
                // A sprite request gives a new empty Sprite that is not built from the loaded
                // texture, unlike Unity, which returns the imported sprite.
                o = type == typeof(Sprite) ? new Sprite() : (Object)tex;
            }
            else if (ext == ".wav" || ext == ".mp3" || ext == ".ogg")
            {
                // Every sound file gives a one-second mono clip named after the file, with none of
                // the file's audio read, unlike Unity, which loads the file's actual audio.
                o = AudioClip.Create(Path.GetFileNameWithoutExtension(file), 44100, 1, 44100, false);
            }
            else
            {
                o = new TextAsset(File.ReadAllText(file));
            }
            if (o == null || !type.IsInstanceOfType(o)) return null;
            o.name = Path.GetFileNameWithoutExtension(file);
            o.isAsset = true;
            cache[key] = o;
            return o;
        }
    }

    public class AssetBundle : Object
    {
        readonly List<string> assets = new List<string>();
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        /// <summary>Views the bundle carries itself (asset path → lines), as a built bundle holds its assets.</summary>
        readonly Dictionary<string, List<string>> inline = new Dictionary<string, List<string>>();
        string origin = "";

        /// <summary>A bundle file lists the asset paths it holds, one a line ('#' starts a comment); lines indented
        /// two spaces under a prefab's path are its view, carried in the bundle instead of the project's file.</summary>
        static AssetBundle Read(string text, string name, string origin = "")
        {
            if (text.IndexOf('\0') >= 0) return null;
            var ab = new AssetBundle { name = name, origin = origin };
            foreach (var line in text.Split('\n').Select(l => l.TrimEnd('\r')))
            {
                if (line.StartsWith("  ") && ab.assets.Count > 0)
                {
                    if (!ab.inline.ContainsKey(ab.assets[^1])) ab.inline[ab.assets[^1]] = new List<string>();
                    ab.inline[ab.assets[^1]].Add(line.Substring(2));
                }
                else if (line.Trim().Length > 0 && !line.Trim().StartsWith("#")) ab.assets.Add(line.Trim());
            }
            if (loaded.Any(b => b && b.name == name && name.Length > 0))
            {
                Debug.LogError($"The AssetBundle '{name}' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            loaded.Add(ab);
            return ab;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError($"Unable to open archive file: {path}");
                return null;
            }
            return Read(File.ReadAllText(path), Path.GetFileName(path), Path.GetFullPath(path));
        }

        public static AssetBundle LoadFromMemory(byte[] binary) => binary == null ? null : Read(System.Text.Encoding.UTF8.GetString(binary), "");

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var req = new AssetBundleCreateRequest();
            Engine.RunOnMainThread(() => { req.assetBundle = LoadFromFile(path); req.Complete(); });
            return req;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var req = new AssetBundleCreateRequest();
            Engine.RunOnMainThread(() => { req.assetBundle = LoadFromMemory(binary); req.Complete(); });
            return req;
        }

        /// <summary>
        /// Paths come back exactly as the bundle file lists them, unlike Unity, which returns
        /// lowercase asset paths.
        /// </summary>
        public string[] GetAllAssetNames() => assets.ToArray();

        public bool Contains(string name) => Resolve(name) != null;

        string Resolve(string name) =>
            assets.FirstOrDefault(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase))
            ?? assets.FirstOrDefault(a => string.Equals(Path.GetFileNameWithoutExtension(a), name, StringComparison.OrdinalIgnoreCase));

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name, Type type)
        {
            var path = Resolve(name);
            if (path != null && inline.TryGetValue(path, out var lines))
            {
                var go = Views.Load(origin + "|" + path, lines.ToArray());
                return type.IsInstanceOfType(go) ? go : typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            return path == null ? null : AssetLoader.LoadFile(Views.AssetFile(path), type);
        }

        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));

        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var req = new AssetBundleRequest();
            Engine.RunOnMainThread(() => { req.asset = LoadAsset(name, type); req.Complete(); });
            return req;
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() => LoadAllAssetsAsync(typeof(T));

        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            var req = new AssetBundleRequest();
            Engine.RunOnMainThread(() =>
            {
                req.all = assets.Select(a => LoadAsset(a, type)).Where(o => o != null).ToArray();
                req.asset = req.all.FirstOrDefault();
                req.Complete();
            });
            return req;
        }

        /// <summary>
        /// unloadAllLoadedObjects is ignored, and only the bundle is dropped, unlike Unity, which
        /// with true also destroys every object loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            destroyed = true;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var b in loaded.ToArray()) b.Unload(unloadAllObjects);
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        internal Object[] all;
        public Object[] allAssets => all ?? (asset == null ? new Object[0] : new[] { asset });
    }
}
