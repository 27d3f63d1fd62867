// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (Hermite interpolation between keys, clamped ends).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = (Keyframe[])keys.Clone(); Array.Sort(this.keys, (p, q) => p.time.CompareTo(q.time)); }
        public int length => keys.Length;
        public Keyframe this[int i] => keys[i];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe k)
        {
            var l = new List<Keyframe>(keys); int i = l.FindIndex(e => e.time > k.time); if (i < 0) i = l.Count;
            l.Insert(i, k); keys = l.ToArray(); return i;
        }

        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (t >= last.time) return last.value;
            int i = 0;
            while (t > keys[i + 1].time) i++;
            Keyframe k0 = keys[i], k1 = keys[i + 1];
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float dt = k1.time - k0.time, p = (t - k0.time) / dt, p2 = p * p, p3 = p2 * p;
            return (2 * p3 - 3 * p2 + 1) * k0.value + (p3 - 2 * p2 + p) * k0.outTangent * dt
                 + (-2 * p3 + 3 * p2) * k1.value + (p3 - p2) * k1.inTangent * dt;
        }

        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float s = t1 == t0 ? 0 : (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
        }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) =>
            new AnimationCurve(new Keyframe(t0, v0, 0, 0), new Keyframe(t1, v1, 0, 0));
        public static AnimationCurve Constant(float t0, float t1, float v) =>
            new AnimationCurve(new Keyframe(t0, v, 0, 0), new Keyframe(t1, v, 0, 0));
    }
}
