// The player host: boots the game assembly on the engine stand-in's frame loop and runs typed commands.
// Library use (tests): var host = new Host(options); host.Boot(); host.RunUntil(...); host.Execute("tree"); host.Shutdown();
// Commands are public static methods marked [Command("name")] taking (Host host, string args), in any file of this project.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Player
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
        public CommandAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public sealed class Host
    {
        public const double FrameSeconds = 1.0 / 60.0;
        private static readonly Dictionary<string, MethodInfo> commands = typeof(Host).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            .Where(m => m.IsDefined(typeof(CommandAttribute)))
            .ToDictionary(m => m.GetCustomAttribute<CommandAttribute>().Name, StringComparer.OrdinalIgnoreCase);

        private readonly Stopwatch clock = new Stopwatch();
        private readonly ConcurrentQueue<string> input = new ConcurrentQueue<string>();
        private double nextFrame;
        private bool stopRequested;

        public Host(PlayerOptions options) { Options = options ?? new PlayerOptions(); }

        public PlayerOptions Options { get; }

        public Assembly Game { get; private set; }

        public TextWriter Out { get; private set; } = Console.Out;

        public bool Stopped
        {
            get
            {
                return stopRequested || Application.QuitRequested
                    || (Options.Frames.HasValue && UnityEngine.Time.frameCount >= Options.Frames.Value)
                    || (Options.Seconds.HasValue && clock.Elapsed.TotalSeconds >= Options.Seconds.Value);
            }
        }

        public static int Main(string[] args)
        {
            PlayerOptions options;
            try { options = PlayerOptions.Parse(args); }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: Player [--platform NAME] [--user NAME] [--data DIR] [--debug] [--server URL] [--frames N | --seconds S] [--commands FILE]");
                return 2;
            }
            return new Host(options).Run();
        }

        // Resets the engine, applies the options, loads the game and runs its start methods and scene 0.
        public void Boot()
        {
            PlayerLoop.Reset();
            stopRequested = false;
            Application.platform = Options.Platform;
            Application.persistentDataPath = Options.DataPath;
            UnityEngine.Debug.isDebugBuild = Options.Debug;
            HostOptions.User = Options.User;
            HostOptions.Server = Options.Server;
            clock.Restart();
            nextFrame = 0;
            Game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == Options.GameAssembly)
                ?? Assembly.Load(Options.GameAssembly);
            var starts = new List<(MethodInfo, RuntimeInitializeLoadType)>();
            Type[] types;
            try { types = Game.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (Type t in types)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) starts.Add((m, a.loadType));
                }
            var before = new[] { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad };
            foreach (RuntimeInitializeLoadType phase in before)
                foreach (var s in starts.Where(s => s.Item2 == phase)) Call(s.Item1);
            LoadFirstScene();
            foreach (var s in starts.Where(s => s.Item2 == RuntimeInitializeLoadType.AfterSceneLoad)) Call(s.Item1);
        }

        private static void Call(MethodInfo m)
        {
            try { m.Invoke(null, null); }
            catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException ?? e); }
        }

        // Scene 0 through the SceneManager stand-in.
        private static void LoadFirstScene()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }

        // The console program: boot, then frames with typed commands until quit or the limits.
        public int Run()
        {
            Boot();
            if (Options.CommandsFile != null)
                foreach (string line in File.ReadAllLines(Options.CommandsFile)) input.Enqueue(line);
            else
            {
                var reader = new Thread(() =>
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null) input.Enqueue(line);
                }) { IsBackground = true, Name = "stdin" };
                reader.Start();
            }
            while (!Stopped)
            {
                while (!Stopped && input.TryDequeue(out string line)) Execute(line);
                if (!Stopped) Step();
            }
            Shutdown();
            return 0;
        }

        public void Shutdown()
        {
            PlayerLoop.SendApplicationQuit();
            Console.Out.Flush();
        }

        // Runs one typed command; returns (and prints) its output.
        public string Execute(string command)
        {
            command = command?.Trim();
            if (string.IsNullOrEmpty(command) || command.StartsWith("#")) return "";
            int space = command.IndexOf(' ');
            string name = space < 0 ? command : command.Substring(0, space);
            string args = space < 0 ? "" : command.Substring(space + 1).Trim();
            var writer = new StringWriter();
            TextWriter previous = Out;
            Out = writer;
            try
            {
                if (commands.TryGetValue(name, out MethodInfo m)) m.Invoke(null, new object[] { this, args });
                else writer.WriteLine("Unknown command: " + name + " (known: " + string.Join(", ", commands.Keys.OrderBy(k => k)) + ")");
            }
            catch (TargetInvocationException e) { writer.WriteLine("Error: " + (e.InnerException ?? e).Message); }
            finally { Out = previous; }
            string text = writer.ToString();
            Out.Write(text);
            Out.Flush();
            return text;
        }

        public void Stop() { stopRequested = true; }

        // One frame of the loop, paced to real time.
        public void Step()
        {
            double now = clock.Elapsed.TotalSeconds;
            if (nextFrame > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrame - now));
            // A late loop makes the next frame due one step after now instead of at the missed
            // time, so missed frames are not caught up. For example, at 0.1 s with nextFrame 0.05,
            // the next frame becomes due at about 0.1167.
            nextFrame = Math.Max(nextFrame, now) + FrameSeconds;
            PlayerLoop.RunFrame();
        }

        public void RunFrames(int n)
        {
            for (int i = 0; i < n && !Stopped; i++) Step();
        }

        public void RunFor(double seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (!Stopped && clock.Elapsed.TotalSeconds < end) Step();
        }

        public bool RunUntil(Func<bool> condition, double timeoutSeconds)
        {
            double end = clock.Elapsed.TotalSeconds + timeoutSeconds;
            while (!condition())
            {
                if (Stopped || clock.Elapsed.TotalSeconds >= end) return false;
                Step();
            }
            return true;
        }

        // A path is GameObject names joined by '/', from a root or from any active object's name (a window).
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            IEnumerable<GameObject> roots = PlayerLoop.RootObjects.Where(g => g.activeInHierarchy);
            IEnumerable<GameObject> all = roots.SelectMany(r => r.GetComponentsInChildren<Transform>(false)).Select(t => t.gameObject);
            return roots.Where(r => r.name == parts[0]).Concat(all.Where(g => g.name == parts[0]))
                .Select(start => Descend(start.transform, parts, 1)).FirstOrDefault(g => g != null);
        }

        // Among active children of one name (a list's rows), the first that leads on down the path;
        // "name[n]" takes the n-th (from 0) of them only.
        private static GameObject Descend(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t.gameObject;
            string name = parts[i];
            Match m = Regex.Match(name, @"^(.*)\[(\d+)\]$");
            if (m.Success) name = m.Groups[1].Value;
            // For example, "List/Row[1]/Label" takes only the second active Row under List and
            // looks for Label there. Without an index, the first Row that has a Label wins.
            var rows = t.Cast<Transform>().Where(c => c.name == name && c.gameObject.activeInHierarchy);
            if (m.Success) rows = rows.Skip(int.Parse(m.Groups[2].Value)).Take(1);
            return rows.Select(c => Descend(c, parts, i + 1)).FirstOrDefault(g => g != null);
        }
    }
}
