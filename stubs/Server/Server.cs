// Stand-in for the app's servers: HTTP on 127.0.0.1 for the social API, map API, game-room hosts and file hosts,
// and for the map SDK's web service (reverse geocoding).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace ServerStub
{
    /// <summary>One request as it arrived: the host the client named, the path, the query and form fields in order, the files.</summary>
    public class Request
    {
        public string Method;
        public string Host;
        public string Path;
        public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
        public List<(string Name, string FileName, byte[] Data)> Files = new List<(string, string, byte[])>();

        /// <summary>The last value of a field ("" when absent): for a doubled user_id, HTTPMa's own.</summary>
        public string Get(string key)
        {
            return Fields.LastOrDefault(f => f.Key == key).Value ?? "";
        }

        /// <summary>The first value of a field: for a doubled user_id, the caller's.</summary>
        public string First(string key)
        {
            return Fields.FirstOrDefault(f => f.Key == key).Value ?? "";
        }

        public string Me
        {
            get { return Get("user_id"); }
        }
    }

    public partial class Server
    {
        /// <summary>Everything the server holds: the seed, then what the client posted (users, friends, moments, ...).</summary>
        public JsonObject State;
        /// <summary>Uploaded files by path, served back from the asset host.</summary>
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        /// <summary>Every request received, in order.</summary>
        public List<Request> Requests = new List<Request>();
        /// <summary>Folder served for the asset, code and model hosts (path under it = URL path); the setting SERVER_FILES.</summary>
        public string FileRoot = Environment.GetEnvironmentVariable("SERVER_FILES") ?? Path.Combine("Assets", "Server");
        public string Url;

        HttpListener listener;
        // A blank 2x2 white PNG, the answer for any image URL.
        static readonly byte[] Blank = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAADklEQVR42mP4DwYMEAoAU7oL9YXEbhEAAAAASUVORK5CYII=");
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public Server()
        {
            using (var seed = typeof(Server).Assembly.GetManifestResourceStream("seed.json"))
            {
                State = JsonNode.Parse(seed).AsObject();
            }
            // The setting SERVER_DATA names a data file whose top-level entries replace the seed's.
            string data = Environment.GetEnvironmentVariable("SERVER_DATA");
            if (!string.IsNullOrEmpty(data))
            {
                foreach (var entry in JsonNode.Parse(System.IO.File.ReadAllText(data)).AsObject().ToList())
                {
                    State[entry.Key] = entry.Value?.DeepClone();
                }
            }
            routes = Routes();
        }

        public static void Main(string[] args)
        {
            var server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
            Console.WriteLine("server " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1:port (0 = a free port) and answers on a background thread.</summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(context);
                }
                catch (Exception)
                {
                    // The client or the listener (Stop) went away while the answer was written.
                }
            }
        }

        void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                var request = Parse(context.Request, body.ToArray());
                (int code, string type, byte[] data) answer;
                lock (State)
                {
                    Requests.Add(request);
                    answer = Answer(request);
                }
                response.StatusCode = answer.code;
                response.ContentType = answer.type;
                response.ContentLength64 = answer.data.Length;
                response.OutputStream.Write(answer.data);
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                response.OutputStream.Write(Encoding.UTF8.GetBytes(e.ToString()));
            }
            response.Close();
        }

        /// <summary>Reads the request as the client sends it: "//api/x" is "/api/x", a query may start with '&amp;',
        /// values may be unescaped, a GET may carry a form.</summary>
        static Request Parse(HttpListenerRequest http, byte[] body)
        {
            var request = new Request { Method = http.HttpMethod, Host = http.Headers["X-Original-Host"] ?? "" };
            string raw = http.RawUrl;
            int cut = raw.IndexOfAny(new[] { '?', '&' });
            request.Path = "/" + Uri.UnescapeDataString(cut < 0 ? raw : raw.Substring(0, cut)).TrimStart('/');
            if (cut >= 0)
            {
                AddPairs(request, raw.Substring(cut + 1), false);
            }
            string type = http.ContentType ?? "";
            if (type.StartsWith("multipart/"))
            {
                AddParts(request, body, type.Substring(type.IndexOf("boundary=") + 9).Trim('"'));
            }
            else if (body.Length > 0)
            {
                AddPairs(request, Encoding.UTF8.GetString(body), true);
            }
            return request;
        }

        static void AddPairs(Request request, string text, bool form)
        {
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                if (form)
                {
                    key = key.Replace('+', ' ');
                    value = value.Replace('+', ' ');
                }
                request.Fields.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(key), Uri.UnescapeDataString(value)));
            }
        }

        static void AddParts(Request request, byte[] body, string boundary)
        {
            // Latin-1 maps each byte to one char, so file bytes come back unchanged.
            foreach (string part in Encoding.Latin1.GetString(body).Split("--" + boundary))
            {
                int head = part.IndexOf("\r\n\r\n");
                if (head < 0)
                {
                    continue;
                }
                string headers = part.Substring(0, head);
                string content = part.Substring(head + 4);
                byte[] data = Encoding.Latin1.GetBytes(content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content);
                string name = Regex.Match(headers, "\\bname=\"?([^\";\\r\\n]*)").Groups[1].Value;
                var file = Regex.Match(headers, "\\bfilename=\"?([^\";\\r\\n]*)");
                var utf8 = Regex.Match(headers, "filename\\*=[^']*''([^;\\r\\n]*)");
                if (file.Success || utf8.Success)
                {
                    request.Files.Add((name, utf8.Success ? Uri.UnescapeDataString(utf8.Groups[1].Value) : file.Groups[1].Value, data));
                }
                else
                {
                    request.Fields.Add(new KeyValuePair<string, string>(name, Encoding.UTF8.GetString(data)));
                }
            }
        }

        /// <summary>API hosts answer JSON from their routes; every other host is a file host.</summary>
        (int, string, byte[]) Answer(Request request)
        {
            string kind;
            switch (request.Host.Split(':')[0])
            {
                case "":
                case "api.social.example":
                case "server.example":
                    kind = "api";
                    break;
                case "shopmap.example":
                    kind = "map";
                    break;
                case "apis.map.qq.com":
                    kind = "geo";
                    break;
                case "uquestion.gamehost.example":
                case "ufive.gamehost.example":
                    kind = "game";
                    break;
                case "tp6shejiao.socialhost.example":
                    kind = "rooms";
                    break;
                default:
                    return File(request);
            }
            if (!routes.TryGetValue(kind + " " + request.Path, out var route))
            {
                return (404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            }
            var user = User(request.Me);
            bool signed = request.Fields.Any(f => f.Key == "token");
            JsonNode reply = signed && (user == null || S(user["token"]) != request.Get("token"))
                ? Fail("Invalid token, please log in again")
                : route(request);
            return (200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(reply.ToJsonString(Options)));
        }

        (int, string, byte[]) File(Request request)
        {
            if (Files.TryGetValue(request.Path, out var upload))
            {
                return (200, "application/octet-stream", upload);
            }
            string file = Path.Combine(FileRoot, request.Path.TrimStart('/'));
            if (!request.Path.Contains("..") && System.IO.File.Exists(file))
            {
                return (200, "application/octet-stream", System.IO.File.ReadAllBytes(file));
            }
            switch (request.Host.Split(':')[0])
            {
                case "assets.social.example":
                case "hotfix-files.example":
                case "models.example":
                    return (404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            }
            return (200, "image/png", Blank);
        }

        /// <summary>Keeps an uploaded file and gives the URL it is served at.</summary>
        string Save((string Name, string FileName, byte[] Data) file)
        {
            string path = "/upload/" + (Files.Count + 1) + Path.GetExtension(file.FileName);
            Files[path] = file.Data;
            return "http://assets.social.example" + path;
        }
    }
}
