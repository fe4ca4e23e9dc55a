// Stand-in for the phone's screen and touch: prints the visible screens as text and carries out typed commands
// (show, click, type, toggle, wait) on objects addressed by path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class ConsoleView
    {
        public const string Help = "commands: show | click <path> | type <path> <text> | toggle <path> on|off | wait <seconds>"
            + " | wechat [<openid> [<nickname>]] | native <GameObject> <method> [<text>] | log [<count>] | web <path>"
            + " | timezone <zone> | camera [<image file>] | save <path> <png file> | pick [<file>] | quit"
            + " | tap <x> <y> | press <x> <y> [<seconds>] | drag <x1> <y1> <x2> <y2> [<seconds>] | pinch <x> <y> <from> <to> [<seconds>]"
            + " | key <key> [<seconds>]";

        /// <summary>The object at a path: "Screen/child/..." under the UI layers, or any active object by path.</summary>
        public static GameObject Find(string path)
        {
            foreach (var screen in Screens().Reverse())
            {
                var name = Name(screen);
                if (path == name) return screen;
                if (path.StartsWith(name + "/"))
                {
                    var t = Child(screen.transform, path.Substring(name.Length + 1));
                    if (t != null) return t.gameObject;
                }
            }
            return GameObject.Find(path);
        }

        static string Name(GameObject screen) => screen.name.Replace("(Clone)", "");

        /// <summary>A child's name in a path: the second and later children of the same name get "#2", "#3", ...</summary>
        static string PathName(Transform c)
        {
            int k = 1;
            foreach (Transform s in c.parent)
            {
                if (s == c) break;
                if (s.name == c.name) k++;
            }
            return k == 1 ? c.name : c.name + "#" + k;
        }

        static Transform Child(Transform t, string path)
        {
            foreach (var part in path.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t)
                    if (PathName(c) == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        /// <summary>The UI manager's root, or the canvas tagged UIRoot of a scene that starts no UI manager (the samples).</summary>
        static GameObject Root => TorroNia.UIMa.UIRoot != null ? TorroNia.UIMa.UIRoot : GameObject.FindWithTag("UIRoot");

        /// <summary>The active screens, lowest layer first, in sibling order.</summary>
        public static IEnumerable<GameObject> Screens()
        {
            var root = Root;
            if (root == null) yield break;
            foreach (Transform layer in root.transform)
            {
                if (!layer.gameObject.activeInHierarchy) continue;
                if (!Enum.IsDefined(typeof(TorroNia.UILayer), layer.name)) yield return layer.gameObject;
                else foreach (Transform screen in layer)
                    if (screen.gameObject.activeInHierarchy) yield return screen.gameObject;
            }
        }

        /// <summary>Each visible screen with its texts, inputs, toggles and buttons by object path.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            // The scene's objects that a touch reaches (a collider on something drawn) where the main camera shows them.
            var camera = Camera.main;
            var touchable = camera == null ? new string[0] : UnityEngine.Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && c.GetComponentInChildren<Renderer>() != null)
                .Select(c => (c.name, p: camera.WorldToScreenPoint(c.transform.position)))
                .Where(o => o.p.z > 0 && o.p.x >= 0 && o.p.y >= 0 && o.p.x <= Screen.width && o.p.y <= Screen.height)
                .Select(o => string.Format(CultureInfo.InvariantCulture, "  [touch {0:F0} {1:F0}] {2}", o.p.x, o.p.y, o.name)).ToArray();
            // The controls on the scene's own canvases (not the game's screens).
            var root = TorroNia.UIMa.UIRoot;
            touchable = touchable.Concat(UnityEngine.Object.FindObjectsOfType<Graphic>()
                .Where(g => g.raycastTarget && g.canvas != null && (root == null || !g.transform.IsChildOf(root.transform)))
                .Select(g => Handler(g.gameObject)).Where(h => h != null).Distinct()
                .Select(h => (h.name, p: ScreenPoint(h.transform)))
                .Select(h => string.Format(CultureInfo.InvariantCulture, "  [touch {0:F0} {1:F0}] {2}", h.p.x, h.p.y, h.name))).ToArray();
            // The map's view: its centre, zoom level, rotation and tilt (overlooking).
            if (UnityEngine.Object.FindObjectOfType<TencentMap.API.MapController>() is TencentMap.API.MapController map)
                touchable = touchable.Prepend(string.Format(CultureInfo.InvariantCulture, "  [map] {0:F5},{1:F5} zoom {2} rotation {3:0.#} overlook {4:0.#}",
                    map.GetCoordinate().latitude, map.GetCoordinate().lontitude, map.GetZoomLevel(), map.GetRotation(), map.GetOverlooking())).ToArray();
            // The buttons that the scene's scripts draw on the screen (OnGUI), where a tap presses them.
            touchable = touchable.Concat(GUI.buttons.Select(b => string.Format(CultureInfo.InvariantCulture, "  [touch {0:F0} {1:F0}] {2}",
                b.position.center.x, Screen.height - b.position.center.y, b.text))).ToArray();
            if (touchable.Length > 0) sb.AppendLine("== scene").AppendLine(string.Join(Environment.NewLine, touchable));
            foreach (var screen in Screens())
            {
                sb.Append("== ").Append(Name(screen));
                var text = screen.GetComponent<Text>();
                sb.AppendLine(text != null ? $" \"{text.text}\"" : "");
                Describe(screen.transform, Name(screen), sb);
            }
            if (GameObject.Find("Reporter") != null) sb.AppendLine("== Reporter (log viewer: log)");
            foreach (var web in WebViews()) sb.AppendLine($"== UniWebView \"{web.Url}\"");
            return sb.ToString();
        }

        /// <summary>Where a control on a canvas is on the screen, which its root canvas covers.</summary>
        static Vector2 ScreenPoint(Transform t)
        {
            var root = (RectTransform)t.GetComponentInParent<Canvas>().rootCanvas.transform;
            var local = root.InverseTransformPoint(t.position);
            return new Vector2((local.x - root.rect.xMin) / root.rect.width * Screen.width, (local.y - root.rect.yMin) / root.rect.height * Screen.height);
        }

        /// <summary>The web views shown over the app.</summary>
        public static IEnumerable<UniWebView> WebViews() => UnityEngine.Object.FindObjectsOfType<UniWebView>().Where(w => w.Visible);

        static void Describe(Transform t, string path, StringBuilder sb)
        {
            foreach (Transform c in t)
            {
                if (!c.gameObject.activeInHierarchy) continue;
                var p = path + "/" + PathName(c);
                var line = Line(c.gameObject);
                // Each on its own: a list's content moves far off the screen while its rows are on it.
                if (line != null && !OffScreen(c)) sb.Append("  ").Append(p).Append(' ').AppendLine(line);
                if (c.GetComponent<InputField>() == null) Describe(c, p, sb);
            }
        }

        /// <summary>Parked a screen or more beyond the screen's edges, where nobody sees it.</summary>
        static bool OffScreen(Transform t)
        {
            var d = t.position - Root.transform.position;
            return Math.Abs(d.x) > 1.5f * Screen.width || Math.Abs(d.y) > 1.5f * Screen.height;
        }

        static string Line(GameObject go)
        {
            if (go.GetComponent<UnityEngine.Video.VideoPlayer>() is UnityEngine.Video.VideoPlayer video && video.isPrepared)
                return $"[video {video.frameCount} frames{(video.isPlaying ? ", playing" : "")}]" + (go.GetComponent<Button>() != null ? " [button]" : "");
            if (go.GetComponent<InputField>() is InputField input) return $"[input] \"{input.text}\"";
            if (go.GetComponent<Toggle>() is Toggle toggle) return $"[toggle {(toggle.isOn ? "on" : "off")}]" + Label(go);
            if (go.GetComponent<Button>() is Button button) return "[button]" + Label(go) + (go.GetComponent<RawImage>()?.texture is Texture t ? $" [image {t.width}x{t.height}]" : "")
                + (go.GetComponent<Image>()?.sprite is Sprite s && s.name != "" ? $" [sprite {s.name}]" : "");
            if (go.GetComponent<Slider>() is Slider slider) return $"[slider {slider.value.ToString(CultureInfo.InvariantCulture)}]";
            if (go.GetComponent<Dropdown>() is Dropdown dd) return $"[dropdown {dd.value}]";
            if (go.GetComponent<Text>() is Text text && !string.IsNullOrEmpty(text.text) && go.GetComponentInParent<Button>() == null && go.GetComponentInParent<Toggle>() == null)
                return $"\"{text.text}\"";
            if (go.GetComponent<RawImage>() is RawImage raw && raw.texture != null) return $"[image {raw.texture.width}x{raw.texture.height}]";
            if (go.GetComponent<Image>()?.sprite is Sprite sprite && sprite.name != "") return $"[sprite {sprite.name}]";
            return null;
        }

        static string Label(GameObject go)
        {
            var texts = go.GetComponentsInChildren<Text>().Where(x => !string.IsNullOrEmpty(x.text)).Select(x => x.text);
            var s = string.Join(" | ", texts);
            return s.Length > 0 ? $" \"{s}\"" : "";
        }

        /// <summary>A touch on the object: pointer down, up and click, as the event system sends them.</summary>
        public static void Click(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>Typing into an input field, then leaving it.</summary>
        public static void Type(GameObject go, string text)
        {
            var input = go.GetComponent<InputField>();
            input.text = text;
            input.onEndEdit.Invoke(input.text);
        }

        public static void Toggle(GameObject go, bool on) => go.GetComponent<Toggle>().isOn = on;

        /// <summary>Fingers on the screen (pixels from the bottom left) for the given time, each moving evenly from its
        /// start to its end point, then lifted; the first finger also moves the mouse, as on a phone.</summary>
        public static void Touch(float seconds, params (Vector2 from, Vector2 to)[] fingers)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.fixedStep));
            // As the event system: the first finger presses the UI under it and, once it has moved past the drag
            // threshold, begins dragging the nearest drag handler there (which takes the press from any other object:
            // no click follows a drag); it drags it while moving and ends the drag when lifted, when the object still
            // pressed is released and clicked if the finger is over it.
            var data = new PointerEventData(EventSystem.current) { position = fingers[0].from };
            var hit = Hit(fingers[0].from);
            var pressed = Handler(hit);
            var dragged = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
            bool dragging = false;
            if (pressed != null) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerDownHandler);
            for (int f = 0; f <= frames; f++)
            {
                var touches = fingers.Select(p => new UnityEngine.Touch
                {
                    position = Vector2.Lerp(p.from, p.to, (float)f / frames),
                    phase = f == 0 ? TouchPhase.Began : f == frames ? TouchPhase.Ended : p.from == p.to ? TouchPhase.Stationary : TouchPhase.Moved,
                }).ToArray();
                Input.SetTouches(touches);
                Input.SetMouse(touches[0].position, f < frames);
                data.position = touches[0].position;
                if (dragged != null && !dragging && Vector2.Distance(fingers[0].from, data.position) >= DragThreshold)
                {
                    dragging = true;
                    ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
                    if (pressed != null && pressed != dragged) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
                    if (pressed != dragged) pressed = null;
                }
                if (dragging && f > 0 && touches[0].phase == TouchPhase.Moved) ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
                Engine.Run(1, Program.paced);
            }
            if (pressed != null) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            if (pressed != null && !dragging && Handler(Hit(fingers[0].to)) == pressed) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            if (dragging) ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
        }

        /// <summary>How far (pixels) a finger moves before the event system begins a drag.</summary>
        const float DragThreshold = 10;

        /// <summary>What a finger touches at a screen point: the topmost UI graphic there (of canvases of one order, the
        /// one later in the hierarchy is drawn on top).</summary>
        static GameObject Hit(Vector2 point)
        {
            var hits = new List<RaycastResult>();
            foreach (var raycaster in UnityEngine.Object.FindObjectsOfType<GraphicRaycaster>().OrderByDescending(r => r.GetComponent<Canvas>().sortingOrder)
                .ThenByDescending(r => string.Concat(r.GetComponentsInParent<Transform>().Reverse().Select(t => t.GetSiblingIndex().ToString("D4"))), StringComparer.Ordinal))
                if (hits.Count == 0) raycaster.Raycast(new PointerEventData(EventSystem.current) { position = point }, hits);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        static GameObject Handler(GameObject go)
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                if (t.GetComponent<IPointerDownHandler>() != null || t.GetComponent<IPointerClickHandler>() != null) return t.gameObject;
            return null;
        }

        static float Number(string[] parts, int i, float otherwise) =>
            parts.Length > i ? float.Parse(parts[i], CultureInfo.InvariantCulture) : otherwise;

        static Vector2 Point(string[] parts, int i) =>
            parts.Length > i + 1 ? new Vector2(Number(parts, i, 0), Number(parts, i + 1, 0)) : throw new ArgumentException("a screen position is x y");

        /// <summary>Carries out one typed command; the answer to print, or null.</summary>
        public static string Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return null;
            var parts = line.Split(new[] { ' ' }, Regex.IsMatch(line, @"^(tap|press|drag|pinch) ") ? 7 : 3, StringSplitOptions.RemoveEmptyEntries);
            GameObject Target()
            {
                var go = parts.Length > 1 ? Find(parts[1]) : null;
                if (go == null) throw new ArgumentException("no object at " + (parts.Length > 1 ? parts[1] : "(no path)"));
                return go;
            }
            switch (parts[0])
            {
                case "show": return Show();
                case "click": Click(Target()); return null;
                case "type": Type(Target(), parts.Length > 2 ? parts[2] : ""); return null;
                case "toggle": Toggle(Target(), parts.Length > 2 && parts[2] == "on"); return null;
                case "wait": Engine.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture), Program.paced); return null;
                case "wechat":
                    valtalix.social.com.handler.WeiXinTool.openid = parts.Length > 1 ? parts[1] : null;
                    valtalix.social.com.handler.WeiXinTool.nickname = parts.Length > 2 ? parts[2] : null;
                    return null;
                case "native":
                    var call = (parts.Length > 2 ? parts[2] : "").Split(new[] { ' ' }, 2);
                    com.unity3d.player.UnityPlayer.UnitySendMessage(parts[1], call[0], call.Length > 1 ? call[1] : "");
                    return null;
                case "log":
                    var reporter = GameObject.Find("Reporter")?.GetComponent<Reporter>();
                    if (reporter == null) return "the log viewer is closed\n";
                    lock (reporter.logs)
                        return string.Join("\n", reporter.logs.TakeLast(parts.Length > 1 ? int.Parse(parts[1]) : 20)) + "\n";
                case "web":
                    var pages = WebViews().ToList();
                    if (pages.Count == 0) throw new ArgumentException("no web view shown");
                    foreach (var web in pages) web.Send("uniwebview://" + (parts.Length > 1 ? parts[1] : ""));
                    return null;
                case "timezone":
                    // The phone's (and the server stand-in's) clock: e.g. Etc/GMT+12 and Etc/GMT-14 always fall on two dates.
                    TimeZoneInfo.FindSystemTimeZoneById(parts[1]);
                    Environment.SetEnvironmentVariable("TZ", parts[1]);
                    TimeZoneInfo.ClearCachedData();
                    return DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + "\n";
                case "camera":
                    // The picture in front of the phone's camera: an image file, or none (a black picture).
                    WebCamTexture.frame = null;
                    if (parts.Length > 1)
                    {
                        var frame = new Texture2D(2, 2);
                        var file = line.Substring(line.IndexOf(' ') + 1).Trim();
                        if (!frame.LoadImage(System.IO.File.ReadAllBytes(file))) throw new ArgumentException("not an image: " + file);
                        WebCamTexture.frame = frame;
                    }
                    return null;
                case "save":
                    // A screenshot of the picture shown at the path, kept as a PNG file.
                    var shown = Target().GetComponent<RawImage>()?.texture as Texture2D ?? throw new ArgumentException("no picture at " + parts[1]);
                    System.IO.File.WriteAllBytes(parts[2], shown.EncodeToPNG());
                    return "saved " + parts[2] + "\n";
                case "pick":
                    valtalix.social.com.systemTool.SystemTool.Pick(line.Length > 4 ? line.Substring(4).Trim() : null);
                    return null;
                case "tap":
                    Touch(0, (Point(parts, 1), Point(parts, 1)));
                    return null;
                case "press":
                    Touch(Number(parts, 3, 2), (Point(parts, 1), Point(parts, 1)));
                    return null;
                case "drag":
                    Touch(Number(parts, 5, 0.5f), (Point(parts, 1), Point(parts, 3)));
                    return null;
                case "pinch":
                    var centre = Point(parts, 1);
                    Vector2 from = new Vector2(Number(parts, 3, 0) / 2, 0), to = new Vector2(Number(parts, 4, 0) / 2, 0);
                    Touch(Number(parts, 5, 1), (centre - from, centre - to), (centre + from, centre + to));
                    return null;
                case "key":
                    // A key held down for the time given (default one frame), then let go.
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), parts.Length > 1 ? parts[1] : "", true);
                    Input.SetKey(key, true);
                    Engine.Run(Math.Max(1, (int)Math.Round(Number(parts, 2, 0) / Time.fixedStep)), Program.paced);
                    Input.SetKey(key, false);
                    Engine.Run(1, Program.paced);
                    return null;
                case "help": return Help;
                default: throw new ArgumentException("unknown command: " + parts[0] + "\n" + Help);
            }
        }
    }
}
