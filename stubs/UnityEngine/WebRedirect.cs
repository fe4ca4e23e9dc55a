// Stand-in for the phone's network: the one setting that sends every web request, whatever scheme and host the
// code names, to one address on this machine, keeping path and query and passing the original host in a header;
// another that sets its speed.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public static class WebRedirect
    {
        /// <summary>Header that carries the host the code named.</summary>
        public const string HostHeader = "X-Original-Host";

        /// <summary>"http://127.0.0.1:port" of the server stand-in; from the setting PLAYER_SERVER unless set here.</summary>
        public static string server = Environment.GetEnvironmentVariable("PLAYER_SERVER");

        /// <summary>Bytes a second that web requests receive, from the setting PLAYER_NETWORK_RATE; 0 = no limit.</summary>
        public static int rate = int.TryParse(Environment.GetEnvironmentVariable("PLAYER_NETWORK_RATE"), out var r) ? r : 0;

        /// <summary>One client for every request of the game.</summary>
        public static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>Builds the request for a URL, sent to the server stand-in when the setting is on.</summary>
        public static HttpRequestMessage Request(HttpMethod method, string url)
        {
            var uri = new Uri(url);
            if (string.IsNullOrEmpty(server) || uri.IsFile) return new HttpRequestMessage(method, uri);
            var target = new Uri(server.TrimEnd('/') + uri.PathAndQuery);
            var msg = new HttpRequestMessage(method, target);
            msg.Headers.TryAddWithoutValidation(HostHeader, uri.Authority);
            return msg;
        }
    }
}
