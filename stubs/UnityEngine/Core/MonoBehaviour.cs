// Stands in for UnityEngine.MonoBehaviour, ScriptableObject, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the coroutine's first step at once, before returning, as Unity does.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObjectRef == null || !gameObjectRef.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            PlayerLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, value == null ? -1 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in PlayerLoop.coroutines.ToArray()) if (c.owner == this && c.root == routine) c.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in PlayerLoop.coroutines.ToArray()) if (c.owner == this && c.methodName == methodName) c.Stop();
        }

        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this); }

        public static void print(object message) { Debug.Log(message); }
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type) { return CreateInstance(type, 0); }

        public static ScriptableObject CreateInstance(string className)
        {
            Type t = Serializer.FindType(className);
            // An unknown class name gives null here with nothing logged; Unity also returns null
            // but logs that no script has that name.
            return t == null ? null : CreateInstance(t);
        }

        internal static ScriptableObject CreateInstance(Type type, int depth, Action<ScriptableObject> load = null)
        {
            if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.Fill(so, null, depth);
            load?.Invoke(so);
            PlayerLoop.Invoke(so, PlayerLoop.FindMethod(type, "Awake", 0), null);
            PlayerLoop.Invoke(so, PlayerLoop.FindMethod(type, "OnEnable", 0), null);
            return so;
        }
    }

    public class YieldInstruction
    {
        // A coroutine yielding this resumes once it turns false (checked each frame after Update).
        public virtual bool keepWaiting { get { return false; } }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Step treats this like yield null, because keepWaiting is false: the coroutine resumes on the
    /// next frame. Unity resumes it after the next FixedUpdate instead.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f) waitUntil = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < waitUntil) return true;
                waitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int readyFrame;
        internal float resumeTime;
        internal bool endOfFrame;
        internal Coroutine waitingFor;
        internal YieldInstruction waitingOn;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (done || endOfFrame) return false;
                if (waitingFor != null) return waitingFor.done;
                if (waitingOn != null) return !waitingOn.keepWaiting;
                return Time.frameCount >= readyFrame && Time.time >= resumeTime;
            }
        }

        internal void Step()
        {
            waitingFor = null;
            waitingOn = null;
            resumeTime = 0f;
            endOfFrame = false;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    Finish();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w) { resumeTime = Time.time + w.seconds; readyFrame = Time.frameCount + 1; return; }
                if (y is WaitForEndOfFrame) { endOfFrame = true; return; }
                if (y is Coroutine c)
                {
                    if (c.done) continue;
                    waitingFor = c;
                    c.waiters.Add(this);
                    return;
                }
                if (y is IEnumerator e2) { stack.Push(e2); continue; }
                if (y is YieldInstruction yi && yi.keepWaiting) { waitingOn = yi; return; }
                readyFrame = Time.frameCount + 1;
                return;
            }
        }

        internal void Stop() { Finish(); }

        internal void MarkDone()
        {
            done = true;
            stack.Clear();
            PlayerLoop.coroutines.Remove(this);
        }

        private void Finish()
        {
            if (done) return;
            MarkDone();
            NotifyWaiters();
        }

        internal void NotifyWaiters()
        {
            foreach (Coroutine w in waiters.ToArray())
                if (!w.done && w.waitingFor == this) w.Step();
            waiters.Clear();
        }
    }
}
