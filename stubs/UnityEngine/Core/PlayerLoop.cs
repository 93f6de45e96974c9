// Stands in for the Unity player's frame loop. Public driver for the host, tests and other stand-ins:
//   PlayerLoop.RunFrame()      one frame: Time, Start, Update, coroutines, LateUpdate, end-of-frame, destroys, input reset
//   PlayerLoop.Reset()         clear all objects and engine state (between boots in one process)
//   PlayerLoop.RootObjects     root GameObjects in load order; IsPersistent(go) marks DontDestroyOnLoad roots
//   PlayerLoop.AllObjects()    every live UnityEngine.Object
//   PlayerLoop.SendApplicationFocus/Pause/Quit  broadcast those messages
//   events AfterUpdate, AfterLateUpdate (per frame), OnReset (stand-ins clear their state); not cleared by Reset
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static int nextId = 2;
        private static readonly Dictionary<int, Object> objects = new Dictionary<int, Object>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        [ThreadStatic] internal static GameObject constructingOwner;
        internal static int creatingPrefab;

        public static int ActiveSceneHandle;
        public static event Action AfterUpdate;
        public static event Action AfterLateUpdate;
        public static event Action OnReset;

        public static IReadOnlyList<GameObject> RootObjects { get { return roots.ToArray(); } }

        public static bool IsPersistent(GameObject go) { return go != null && go.persistent; }

        public static IEnumerable<Object> AllObjects() { lock (objects) return objects.Values.ToArray(); }

        internal static int Register(Object o)
        {
            lock (objects)
            {
                int id = nextId;
                nextId += 2;
                objects[id] = o;
                return id;
            }
        }

        internal static void Unregister(Object o) { lock (objects) objects.Remove(o.instanceId); }

        internal static Object FindById(int id) { lock (objects) return objects.TryGetValue(id, out Object o) ? o : null; }

        public static void Reset()
        {
            lock (objects)
            {
                foreach (Object o in objects.Values) o.destroyed = true;
                objects.Clear();
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            creatingPrefab = 0;
            ActiveSceneHandle = 0;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            OnReset?.Invoke();
        }

        public static void RunFrame()
        {
            Time.Advance();
            RunStarts();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "Update");
            Raise(AfterUpdate);
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready) c.Step();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "LateUpdate");
            Raise(AfterLateUpdate);
            foreach (Coroutine c in coroutines.ToArray())
                if (c.endOfFrame && !c.done) c.Step();
            RunDestroys();
            Input.EndFrame();
        }

        private static void Raise(Action hook)
        {
            try { hook?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
                    b.started = true;
                    any = true;
                    MethodInfo m = FindMethod(b.GetType(), "Start", 0);
                    if (m == null) continue;
                    object r = Invoke(b, m, null);
                    if (r is IEnumerator e && b.isActiveAndEnabled) b.StartCoroutine(e);
                }
            }
        }

        private static void RunDestroys()
        {
            float now = Time.time;
            var due = destroyQueue.Where(p => p.Value <= now).ToList();
            destroyQueue.RemoveAll(p => p.Value <= now);
            foreach (var p in due)
                if (!p.Key.destroyed) p.Key.DestroyNow();
        }

        internal static void ScheduleDestroy(Object o, float delay)
        {
            if (destroyQueue.Any(p => ReferenceEquals(p.Key, o))) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + Math.Max(0f, delay)));
        }

        public static void SendApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }

        public static void SendApplicationPause(bool pause) { Broadcast("OnApplicationPause", pause); }

        public static void SendApplicationQuit() { Broadcast("OnApplicationQuit", null); }

        private static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.gameObjectRef.activeInHierarchy) continue;
                MethodInfo m = FindMethod(b.GetType(), message, arg == null ? 0 : 1);
                if (m != null) Invoke(b, m, arg == null ? null : new[] { arg });
            }
        }

        internal static void Awaken(Behaviour b)
        {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            if (!(b is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            Send(mb, "Awake");
            if (mb.enabledValue && !mb.destroyed && mb.gameObjectRef.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (b is MonoBehaviour mb) Send(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (GameObject g in SelfActiveSubtree(go).ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (active)
                    {
                        if (!g.activeInHierarchy) break;
                        if (!b.awoken) Awaken(b);
                        else if (b.enabledValue && b is MonoBehaviour mb) Send(mb, "OnEnable");
                    }
                    else if (b.awoken && b is MonoBehaviour mb)
                    {
                        if (b.enabledValue) Send(mb, "OnDisable");
                        StopCoroutines(mb);
                    }
                }
            }
        }

        private static IEnumerable<GameObject> SelfActiveSubtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObjectRef.activeSelfValue)
                    foreach (GameObject g in SelfActiveSubtree(child.gameObjectRef)) yield return g;
        }

        internal static void BehaviourDestroyed(Behaviour b, bool withObject)
        {
            if (!b.awoken || !(b is MonoBehaviour mb)) return;
            if (!withObject && b.enabledValue && b.gameObjectRef.activeInHierarchy) Send(mb, "OnDisable");
            StopCoroutines(mb);
            Send(mb, "OnDestroy");
            behaviours.Remove(mb);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            var mine = coroutines.Where(c => c.owner == owner).ToArray();
            foreach (Coroutine c in mine) c.MarkDone();
            foreach (Coroutine c in mine) c.NotifyWaiters();
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, 0);
            if (m != null) Invoke(b, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); return null; }
        }

        // argCount -1: a method with no parameter or with one optional parameter
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            lock (methods)
            {
                if (methods.TryGetValue(key, out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (argCount < 0 ? n <= 1 : n == argCount) { found = m; break; }
                    }
                    if (found != null) break;
                }
                methods[key] = found;
                return found;
            }
        }
    }
}
