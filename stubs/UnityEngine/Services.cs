// Stand-in for the Unity engine's application services: Debug, Application, PlayerPrefs (kept in a file
// under the persistent data folder), Screen, the inspector attributes, and scenes (SceneManager loads a
// scene by running the builder that the player registered under its name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where log lines go; null keeps them quiet.</summary>
        public static TextWriter output = Console.Error;

        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            var stack = type == LogType.Error || type == LogType.Exception ? Environment.StackTrace : "";
            output?.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            Application.RaiseLog(text, stack, type);
        }

        /// <summary>
        /// Fixed at true here; in Unity it is false in a player that is not a development build.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        static string persistentPath, streamingPath, mDataPath;

        /// <summary>The platform the game believes it runs on: Android unless the setting PLAYER_PLATFORM names another.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                var s = Environment.GetEnvironmentVariable("PLAYER_PLATFORM");
                // Read from an environment setting rather than the device Unity would report; the
                // name is matched ignoring case, so "linuxeditor" gives LinuxEditor, and an
                // unknown name gives Android.
                return !string.IsNullOrEmpty(s) && Enum.TryParse<RuntimePlatform>(s, true, out var p) ? p : RuntimePlatform.Android;
            }
        }

        public static string dataPath { get => mDataPath ?? Path.GetFullPath("Assets"); set => mDataPath = value; }

        public static string streamingAssetsPath
        {
            get => streamingPath ?? Path.Combine(dataPath, "StreamingAssets");
            set => streamingPath = value;
        }

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Environment.GetEnvironmentVariable("PLAYER_PERSISTENT") ?? Path.Combine(Path.GetTempPath(), "player-persistent");
                }
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            // Unity offers no setter; here setting it drops the cached PlayerPrefs so the next
            // read loads the file in the new folder.
            set { persistentPath = value; PlayerPrefs.Reload(); }
        }

        public static string temporaryCachePath => Path.GetTempPath();
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        /// <summary>
        /// Fixed at true, unlike Unity, where it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0";
        public static string identifier => "com.social.app";
        public static string productName => "Social";
        public static string unityVersion => "2020.3";
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }

        /// <summary>Set once Quit was called.</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>
        /// Only sets quitRequested and raises quitting here; unlike Unity, the process keeps
        /// running, and Quit(int) drops its exit code.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            quitting?.Invoke();
        }

        public static void Quit(int exitCode) => Quit();

        /// <summary>
        /// Writes a log line instead of opening the address, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            logMessageReceived?.Invoke(condition, stack, type);
            logMessageReceivedThreaded?.Invoke(condition, stack, type);
        }

        internal static void ResetQuit() => quitRequested = false;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void Reload() => values = null;

        /// <summary>
        /// Each set writes the whole file at once, whereas Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, object v)
        {
            Values[key] = JsonSerializer.SerializeToElement(v);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi => 440;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "Player";
        public static string deviceUniqueIdentifier => "player-device";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => 4096;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct)] public sealed class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        /// <summary>
        /// The load type is dropped here, so every marked method runs after the first scene is
        /// built, whereas Unity runs BeforeSceneLoad methods before that scene loads.
        /// </summary>
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handleValue;
        internal string nameValue;
        public int handle => handleValue;
        public string name => nameValue ?? "";
        public bool isLoaded => handleValue != 0;
        public int buildIndex => SceneManager.builders.Keys.ToList().IndexOf(name);
        public bool IsValid() => handleValue != 0;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var h = handleValue;
            return GameObject.all.Where(g => !g.destroyed && !g.isAsset && g.transform.parentT == null && g.scene.handleValue == h).ToArray();
        }
        public PhysicsScene GetPhysicsScene() => new PhysicsScene();
        public static bool operator ==(Scene a, Scene b) => a.handleValue == b.handleValue;
        public static bool operator !=(Scene a, Scene b) => a.handleValue != b.handleValue;
        public override bool Equals(object o) => o is Scene s && s.handleValue == handleValue;
        public override int GetHashCode() => handleValue;
    }

    public enum LoadSceneMode { Single, Additive }
    public enum LocalPhysicsMode { None = 0, Physics2D = 1, Physics3D = 2 }

    public struct CreateSceneParameters
    {
        public LocalPhysicsMode localPhysicsMode;
        public CreateSceneParameters(LocalPhysicsMode physicsMode) { localPhysicsMode = physicsMode; }
    }

    public static class SceneManager
    {
        /// <summary>Scenes in the build: each name with the code that builds its root objects.</summary>
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Scene> loaded = new List<Scene>();
        static int nextHandle = 1;
        static bool started;
        static Scene active;
        internal static Scene dontDestroyScene = new Scene { handleValue = -1, nameValue = "DontDestroyOnLoad" };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => builders.Count;

        public static Scene GetActiveScene()
        {
            if (active.handleValue == 0) active = CreateScene("Untitled");
            return active;
        }

        public static Scene GetSceneAt(int index) => loaded[index];
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);

        /// <summary>
        /// Always returns true and makes any scene active here, unlike Unity, which returns false
        /// for a scene that is not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene)
        {
            var old = active;
            active = scene;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene CreateScene(string sceneName) => CreateScene(sceneName, new CreateSceneParameters());

        public static Scene CreateScene(string sceneName, CreateSceneParameters parameters)
        {
            var s = new Scene { handleValue = nextHandle++, nameValue = sceneName };
            loaded.Add(s);
            return s;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parentT != null) throw new ArgumentException("Gameobject is not a root in a scene");
            go.scene = scene;
        }

        /// <summary>Builds a scene at once in the manner of a scene loaded from a file.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(sceneName, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            Engine.AddTimer(0f, () => Load(sceneName, mode, op));
            return op;
        }

        static void Load(string sceneName, LoadSceneMode mode, AsyncOperation op)
        {
            if (!builders.TryGetValue(sceneName, out var build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToArray())
                {
                    foreach (var go in s.GetRootGameObjects()) Object.Destroy(go);
                    loaded.Remove(s);
                    sceneUnloaded?.Invoke(s);
                }
                Engine.FlushDestroy();
            }
            var scene = CreateScene(sceneName);
            var old = active;
            active = scene;
            build();
            if (!started)
            {
                started = true;
                RuntimeInitialize.Run();
            }
            op?.Complete();
            sceneLoaded?.Invoke(scene, mode);
            activeSceneChanged?.Invoke(old, scene);
        }

        internal static void ResetScenes()
        {
            loaded.Clear();
            active = default;
            started = false;
        }
    }
}

namespace UnityEngine
{
    public struct PhysicsScene
    {
        /// <summary>
        /// Steps nothing and returns true here; Unity advances the scene's physics by the given
        /// step.
        /// </summary>
        public bool Simulate(float step) => true;
    }
}
