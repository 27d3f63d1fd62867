// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (Hermite interpolation between keys, clamped ends).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
    }

    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// keys is a field here; Unity's keys property returns a copy, so editing an element there
        /// leaves the curve unchanged.
        /// </summary>
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve(params Keyframe[] keys) { this.keys = (Keyframe[])keys.Clone(); Array.Sort(this.keys, (p, q) => p.time.CompareTo(q.time)); }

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
    }
}
