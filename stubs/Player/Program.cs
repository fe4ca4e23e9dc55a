// Stand-in for the Unity player: starts the server stand-in beside it (unless PLAYER_SERVER names one), loads
// the first scene (the boot scene unless PLAYER_SCENE names another), runs the frame loop in pace and reads typed
// commands from standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        internal static bool paced = true;

        /// <summary>The folder that holds Assets/ and Assembly-CSharp.csproj.</summary>
        public static string FindProjectRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj"))) return dir.FullName;
            throw new DirectoryNotFoundException("project root (Assembly-CSharp.csproj) not found");
        }

        public static int Main(string[] args)
        {
            var root = FindProjectRoot();
            Application.persistentDataPath = Environment.GetEnvironmentVariable("PLAYER_PERSISTENT") ?? Path.Combine(root, ".player");
            if (string.IsNullOrEmpty(WebRedirect.server))
            {
                var server = new ServerStub.Server();
                server.Start(0);
                WebRedirect.server = server.Url;
            }
            Console.WriteLine("server " + WebRedirect.server);
            SceneBuilder.Setup(root);
            // The first scene, as the player starts the first scene of the build: the boot scene, or the one PLAYER_SCENE names.
            SceneManager.LoadScene(Environment.GetEnvironmentVariable("PLAYER_SCENE") ?? "Boot");

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null) lines.Add(l);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            string last = null;
            while (!Application.quitRequested)
            {
                if (lines.TryTake(out var line))
                {
                    if (line.Trim() == "quit") break;
                    Console.WriteLine("> " + line.Trim());
                    try
                    {
                        var answer = ConsoleView.Execute(line);
                        if (answer != null) { Console.Write(answer); if (line.Trim() == "show") last = answer; }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("! " + e.Message);
                    }
                }
                else if (lines.IsCompleted) break;
                Engine.Run(1, paced);
                var now = ConsoleView.Show();
                if (now != last && lines.Count == 0)
                {
                    Console.Write(now);
                    Console.WriteLine();
                    last = now;
                }
            }
            if (Application.quitRequested) Console.WriteLine("(the app quit)");
            return 0;
        }
    }
}
