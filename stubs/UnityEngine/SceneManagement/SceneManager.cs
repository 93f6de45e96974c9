// Stands in for UnityEngine.SceneManagement: scenes are built by the builders the game's start registers per build index.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;

        private SceneManager.Loaded Info { get { int h = handle; return SceneManager.loaded.FirstOrDefault(s => s.handle == h); } }

        public int buildIndex { get { return Info?.buildIndex ?? -1; } }

        public string name { get { return Info?.name; } }

        public bool isLoaded { get { return Info != null; } }

        public bool IsValid() { return handle != 0; }

        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return PlayerLoop.RootObjects.Where(g => g.sceneHandle == h && !g.persistent).ToArray();
        }

        public override bool Equals(object other) { return other is Scene s && s.handle == handle; }

        public override int GetHashCode() { return handle; }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }

        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
    }

    /// <summary>
    /// Loads happen at the end of the frame they are asked in (the first scene at once), as Unity's do: a single load
    /// destroys the roots of every loaded scene that are not kept by DontDestroyOnLoad, then the
    /// builder registered for the build index creates the new scene's objects. An index with no
    /// builder gives an empty scene.
    /// </summary>
    public static class SceneManager
    {
        internal class Loaded
        {
            public int handle, buildIndex;
            public string name;
        }

        private class Request
        {
            public int buildIndex;
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        private static readonly Dictionary<int, KeyValuePair<string, Action>> builders = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static readonly List<Loaded> loaded = new List<Loaded>();
        private static readonly List<Request> requests = new List<Request>();
        private static int nextHandle = 1;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            PlayerLoop.AfterLateUpdate += RunRequests;
            PlayerLoop.OnReset += () =>
            {
                loaded.Clear();
                requests.Clear();
            };
        }

        /// <summary>Stand-in only: the game's start names the code that builds each scene.</summary>
        public static void RegisterBuilder(int buildIndex, Action build, string name = null)
        {
            builders[buildIndex] = new KeyValuePair<string, Action>(name ?? "Scene" + buildIndex, build);
        }

        public static int sceneCount { get { return loaded.Count; } }

        public static Scene GetSceneAt(int index) { return new Scene { handle = loaded[index].handle }; }

        public static Scene GetActiveScene() { return new Scene { handle = PlayerLoop.ActiveSceneHandle }; }

        public static Scene GetSceneByName(string name) { return new Scene { handle = loaded.FirstOrDefault(s => s.name == name)?.handle ?? 0 }; }

        public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene { handle = loaded.FirstOrDefault(s => s.buildIndex == buildIndex)?.handle ?? 0 }; }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene previous = GetActiveScene();
            PlayerLoop.ActiveSceneHandle = scene.handle;
            if (previous != scene) activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Ask(sceneBuildIndex, null, mode); LoadBeforeFirstFrame(); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Ask(-1, sceneName, mode); LoadBeforeFirstFrame(); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Ask(sceneBuildIndex, null, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Ask(-1, sceneName, mode); }

        [Obsolete] public static bool UnloadScene(int sceneBuildIndex) { return Unload(GetSceneByBuildIndex(sceneBuildIndex)); }

        [Obsolete] public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName)); }

        [Obsolete] public static bool UnloadScene(Scene scene) { return Unload(scene); }

        /// <summary>
        /// The scene is unloaded at once and the operation returned is already done, whereas Unity
        /// unloads over later frames; a scene that is not loaded gives null.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return Done(Unload(GetSceneByBuildIndex(sceneBuildIndex))); }

        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Done(Unload(scene)); }

        /// <summary>Moves the source scene's objects into the destination and drops the source.</summary>
        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            if (!sourceScene.isLoaded || !destinationScene.isLoaded || sourceScene == destinationScene) return;
            foreach (GameObject root in sourceScene.GetRootGameObjects()) root.sceneHandle = destinationScene.handle;
            loaded.RemoveAll(s => s.handle == sourceScene.handle);
            if (PlayerLoop.ActiveSceneHandle == sourceScene.handle) SetActiveScene(destinationScene);
        }

        private static AsyncOperation Done(bool ok)
        {
            return ok ? new AsyncOperation() : null;
        }

        private static AsyncOperation Ask(int buildIndex, string name, LoadSceneMode mode)
        {
            // A name with no registered builder becomes build index -1 and still loads, as an
            // empty scene with that name; Unity logs an error and loads nothing for a scene not in
            // the build.
            if (name != null) buildIndex = builders.Where(b => b.Value.Key == name).Select(b => b.Key).DefaultIfEmpty(-1).First();
            var request = new Request { buildIndex = buildIndex, name = name, mode = mode, operation = new AsyncOperation { isDone = false } };
            requests.Add(request);
            return request.operation;
        }

        // The player's first scene is loaded at once, before the first frame.
        private static void LoadBeforeFirstFrame()
        {
            if (Time.frameCount == 0) RunRequests();
        }

        private static void RunRequests()
        {
            while (requests.Count > 0)
            {
                Request request = requests[0];
                requests.RemoveAt(0);
                Load(request);
            }
        }

        private static void Load(Request request)
        {
            KeyValuePair<string, Action> builder;
            bool known = builders.TryGetValue(request.buildIndex, out builder);
            var scene = new Loaded { handle = nextHandle++, buildIndex = request.buildIndex, name = known ? builder.Key : request.name ?? "Scene" + request.buildIndex };
            Scene previous = GetActiveScene();
            if (request.mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in PlayerLoop.RootObjects)
                {
                    if (!root.persistent) Object.DestroyImmediate(root);
                }
                loaded.Clear();
            }
            loaded.Add(scene);
            var created = new Scene { handle = scene.handle };
            // During an additive load the new scene is active while its builder runs, and the
            // previous one is made active again afterwards; in Unity an additive load leaves the
            // active scene as it was throughout.
            PlayerLoop.ActiveSceneHandle = scene.handle;
            Logged(() => { if (known) builder.Value(); });
            if (request.mode == LoadSceneMode.Additive && previous.isLoaded) PlayerLoop.ActiveSceneHandle = previous.handle;
            else if (previous != created) Logged(() => activeSceneChanged?.Invoke(previous, created));
            request.operation.Complete();
            Logged(() => sceneLoaded?.Invoke(created, request.mode));
        }

        // Unity logs what a scene's code throws and goes on.
        private static void Logged(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        private static bool Unload(Scene scene)
        {
            // The only loaded scene can be unloaded here, leaving none loaded; Unity refuses to
            // unload the last loaded scene.
            if (!scene.isLoaded) return false;
            foreach (GameObject root in scene.GetRootGameObjects()) Object.Destroy(root);
            loaded.RemoveAll(s => s.handle == scene.handle);
            if (PlayerLoop.ActiveSceneHandle == scene.handle && loaded.Count > 0) SetActiveScene(GetSceneAt(0));
            return true;
        }
    }
}
