// Stand-in for Unity's engine core: coroutines and their yield instructions (WaitForSeconds on scaled time,
// WaitForEndOfFrame, CustomYieldInstruction, nested routines and Coroutine handles), and MonoBehaviour.Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Unity runs it as a nested routine: it is waited on while keepWaiting is true
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, atEndOfFrame;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutine waitingOn;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        sealed class Timer { public MonoBehaviour owner; public string name; public float at; }
        static readonly List<Timer> timers = new List<Timer>();

        internal static void Clear() { running.Clear(); timers.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Run(c);
            return c;
        }

        // runs the routine up to its next yield (nested routines first); a finished routine resumes its waiters
        static void Run(Coroutine c)
        {
            c.waitingOn = null; c.atEndOfFrame = false;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c, false); return; }
                if (c.done) return;   // stopped from inside
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c, true); return; }
                    continue;
                }
                object y = top.Current;
                c.resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case Coroutine other when other.done: continue;
                    case Coroutine other: c.waitingOn = other; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case WaitForSeconds w: c.resumeTime = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: c.atEndOfFrame = true; return;
                    default: c.resumeTime = 0; return;
                }
            }
        }

        // as in Unity, only a routine that ran to its end resumes the routines waiting on it (a stopped one never does)
        static void Finish(Coroutine c, bool ended)
        {
            if (c.done) return;
            c.done = true;
            running.Remove(c);
            if (ended) foreach (Coroutine w in running.ToArray()) if (w.waitingOn == c && !w.done) Run(w);
        }

        internal static void Step()
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.done && c.waitingOn == null && !c.atEndOfFrame && Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime) Run(c);
        }

        internal static void EndOfFrame()
        {
            foreach (Coroutine c in running.ToArray()) if (!c.done && c.atEndOfFrame) Run(c);
        }

        // stops the owner's routines: all (null), or those started by that method name
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
                if (ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName))
                    Finish(c, false);
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay) => timers.Add(new Timer { owner = owner, name = name, at = Time.time + delay });
        internal static void CancelInvoke(MonoBehaviour owner, string name) => timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (name == null || t.name == name));

        internal static void Invokes()
        {
            foreach (Timer t in timers.OrderBy(t => t.at).ToArray())
            {
                if (!timers.Contains(t) || t.at > Time.time) continue;
                timers.Remove(t);
                if (t.owner) EngineHost.Send(t.owner, EngineHost.FindMethod(t.owner.GetType(), t.name, 0));
            }
        }
    }
}
