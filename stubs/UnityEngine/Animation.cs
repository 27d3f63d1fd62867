// Stand-in for Unity's legacy animation (Animation, AnimationState, AnimationClip, AnimationEvent): clips animate no
// properties, but their time runs with the frame loop (EngineHost.Tick), they stop/loop by wrap mode, queue, and fire
// their animation events by method name on the scripts of the GameObject, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Animation keeps named states and starts them on Play or from its queue. On each engine tick
    /// a static Step advances the states of every playing, active component, stops all but looping
    /// and ClampForever states at their length, and fires the clip events that were passed.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }             // setter: stand-in only (the scene gives each clip its length)
        public WrapMode wrapMode;
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public AnimationEvent[] events
        {
            get { return eventList.ToArray(); }
            set { eventList.Clear(); if (value != null) { eventList.AddRange(value); eventList.Sort((a, b) => a.time.CompareTo(b.time)); } }
        }
        public void AddEvent(AnimationEvent e) { eventList.Add(e); eventList.Sort((a, b) => a.time.CompareTo(b.time)); }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public bool enabled;
        public float time;
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
        /// <summary>
        /// Default falls back to Once, where Unity would use the Animation component's own
        /// wrapMode, which this stub lacks.
        /// </summary>
        internal WrapMode Wrap => clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : WrapMode.Once;
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        readonly List<AnimationState> queue = new List<AnimationState>();
        public AnimationClip clip;

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null) states.Add(s = new AnimationState { name = newName });
            s.clip = clip;
            if (this.clip == null) this.clip = clip;
        }

        public bool isPlaying => states.Exists(s => s.enabled);

        public bool Play() => clip != null && Play(states.Find(s => s.clip == clip)?.name ?? "");
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in states) if (o != s) Stop(o);
            queue.Clear();
            Start(s);
            return true;
        }
        /// <summary>
        /// fadeLength is ignored and the clip starts at once, whereas Unity blends over that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        // plays once every playing clip has ended (QueueMode.CompleteOthers)
        public AnimationState PlayQueued(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            if (!isPlaying) Play(animation);
            else queue.Add(s);
            return s;
        }
        public void Stop() { queue.Clear(); foreach (AnimationState s in states) Stop(s); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { Stop(s); queue.Remove(s); } }

        void Start(AnimationState s)
        {
            s.enabled = true;
            if (!playing.Contains(this)) playing.Add(this);
            EngineHost.Tick -= Step; EngineHost.Tick += Step;
        }
        static void Stop(AnimationState s) { s.enabled = false; s.time = 0; }

        // Every frame: advance the playing clips of active animations by scaled time; fire events whose time is passed.
        static readonly List<Animation> playing = new List<Animation>();
        static void Step()
        {
            playing.RemoveAll(a => a == null || !a.isPlaying);
            foreach (Animation a in playing.ToArray()) if (a != null && a.isActiveAndEnabled) a.Advance(Time.deltaTime);
        }

        void Advance(float dt)
        {
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.enabled) continue;
                float from = s.time, to = from + dt * s.speed, len = s.length;
                s.time = to;
                // PingPong is counted just like Loop, with its time only growing and its events
                // fired forward every cycle, whereas Unity plays every second cycle backwards.
                if (s.Wrap == WrapMode.Loop || s.Wrap == WrapMode.PingPong)
                {
                    if (len <= 0) continue;
                    while (from < to && s.enabled && this != null)
                    {
                        float end = Math.Min(to, ((float)Math.Floor(from / len) + 1) * len);
                        Fire(s, from, end); from = end;
                    }
                }
                else
                {
                    Fire(s, from, Math.Min(to, len));
                    if (to >= len && s.Wrap != WrapMode.ClampForever && s.enabled)
                    {
                        Stop(s);
                        if (queue.Count > 0 && !isPlaying) { AnimationState n = queue[0]; queue.RemoveAt(0); n.time = 0; Start(n); }
                    }
                }
            }
        }

        // events in (from, to] of the clip's local time; an event at time 0 fires when the clip starts from 0
        void Fire(AnimationState s, float from, float to)
        {
            if (s.clip == null || to <= from) return;
            float len = s.length, off = len > 0 ? (float)Math.Floor(from / len) * len : 0, lf = from - off, lt = to - off;
            foreach (AnimationEvent e in s.clip.events)
                if ((e.time > lf || (e.time == 0 && lf == 0)) && e.time <= lt) Send(e);
        }

        void Send(AnimationEvent e)
        {
            if (this == null || string.IsNullOrEmpty(e.functionName)) return;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != e.functionName) continue;
                    ParameterInfo[] p = m.GetParameters();
                    object arg = p.Length == 0 ? null : p[0].ParameterType == typeof(string) ? e.stringParameter
                        : p[0].ParameterType == typeof(float) ? e.floatParameter : p[0].ParameterType == typeof(int) ? e.intParameter
                        : (object)e;
                    if (p.Length > 1) continue;
                    m.Invoke(mb, p.Length == 0 ? null : new[] { arg });
                    break;
                }
            }
        }
    }
}
